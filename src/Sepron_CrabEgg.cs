/*
 * Crab egg collectable that sets a zero distance-effect offset and a start size of 4 after the
 * base Start.
 */
using UnityEngine;

public class Sepron_CrabEgg : Collectable {
	
	void Start () {
		
		base.Start();
		
		particlesRotation = new Vector3(-90f, 0, 0);
		
		//position offset
     	distanceEffectPosition = new Vector3(0f, 0f, 0f); 
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
     	
     	distanceEffectStartSize = 4f;
	}
}
