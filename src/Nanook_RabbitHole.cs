/*
 * Rabbit-hole collectable with its own particle and distance-effect offsets.
 */
using UnityEngine;

public class Nanook_RabbitHole : Collectable
{
	void Start () 
	{		
		base.Start();
		
		particlesRotation = new Vector3(-90f, 0, 0);
		
		//position offset
     	distanceEffectPosition = new Vector3(0f, -0.11f, 0f); 
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
	}
	
    new void OnEnable()
    {
        base.OnEnable();
        // This runs after the base OnEnable, so every enable leaves the inherited timer at -1.
        m_fUpdateTimer = -1.0f;
    }
}
