/*
 * Emerald egg collectable that sets its particle rotation and distance-effect offsets after the
 * base Start.
 */
using UnityEngine;

public class Sepron_EmeraldEgg : Collectable {
	
	void Start () {
		
		base.Start();
		
		particlesRotation = new Vector3(-90f, 0, 0);
		
		//position offset
     	distanceEffectPosition = new Vector3(0f, -0.1867961f, 0f);
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
	}
}
