/*
 * Bottle map collectable that sets its particle position, rotation and distance-effect offset
 * after the base Start.
 */
using UnityEngine;

public class Sepron_BottleMap : Collectable {
	
	void Start () 
	{		
		base.Start();
		
		particlesPosition = new Vector3(0f, 0.25f, 0f);
		particlesRotation = new Vector3(-90f, 0, 0);
		
		//position offset
     	distanceEffectPosition = new Vector3(0f, 0.18f, 0f); 
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
	}
	
}
