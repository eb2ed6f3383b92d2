/*
 * Pirate sword collectable that, after the base Start, lowers its particles, offsets the distance
 * effect and sets its start size to 4.
 */
using UnityEngine;

public class Sepron_PirateSword : Collectable {
	
	void Start () 
	{		
		base.Start();
		
		particlesRotation = new Vector3(-90f, 0, 0);
		particlesPosition = new Vector3(0f,-0.2f,0); 
		
		//position offset
     	distanceEffectPosition = new Vector3(0.01533317f, -0.8211756f, -0.06516404f); 
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
     	
     	distanceEffectStartSize = 4f;
	}
}
