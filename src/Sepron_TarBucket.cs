/*
 * Tar bucket collectable that, after the base Start, lowers its particles, offsets the distance
 * effect and sets its start size to 3.
 */
using UnityEngine;

public class Sepron_TarBucket : Collectable {
	
	void Start () 
	{	
		base.Start();
		
		particlesPosition = new Vector3(0f, -0.3f, 0f);
		particlesRotation = new Vector3(-90f, 0, 0);
	
		//position offset
     	distanceEffectPosition = new Vector3(0.01307088f, -0.4449161f, 0f); 
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
     	
     	distanceEffectStartSize = 3f;
	}
}
