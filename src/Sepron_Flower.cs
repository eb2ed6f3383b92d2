/*
 * Flower collectable that sets its particle rotation and zero distance-effect offsets after the
 * base Start.
 */
using UnityEngine;

public class Sepron_Flower : Collectable {
	
	void Start () {
		
		base.Start();
		
		particlesRotation = new Vector3(-90f, 0, 0);
		
		//position offset
     	distanceEffectPosition = new Vector3(0f, 0f, 0f);
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
	}
}
