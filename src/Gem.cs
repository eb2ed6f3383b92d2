/*
 * Spins a collectable gem and, once the player is within Collectable.COLLECT_DISTANCE, pulls it
 * toward the player and deactivates it when it gets close.
 */
using UnityEngine;


public class Gem : MonoBehaviour
{
    // -------------------------------------------------------
    public static int GetBehaviourID() {return -1293690777;} // Behaviour

    [HideInInspector]
    public bool     Magnet  = true;

    /// <summary>
    /// Holds the Time.time of the last enable. More than 3 seconds later, Update sets Magnet back
    /// to true even if other code cleared it.
    /// </summary>
    private float   m_fMagnetTimer;
    
    // -------------------------------------------------------
    private void OnEnable()
    {
        m_fMagnetTimer  = Time.time;
    }

	private void Update()
    {
        // Turns 3 degrees per frame, so the spin speed depends on frame rate. This runs before the
        // distance check, so the gem spins at any distance.
        transform.Rotate(new Vector3(0.0f, 3.0f, 0.0f));
        
        float   dist    = Vector3.Distance(transform.position, WorldGame.Instance.PlayerTransform.position);
        
        if (dist>Collectable.COLLECT_DISTANCE)
            return;
        
        
        
        if ((Time.time-m_fMagnetTimer)>3.0f)
            Magnet  = true;
        
        if (Magnet==true)
        {
            // Moves at most 0.1 units per frame toward the player.
            transform.position  = Vector3.MoveTowards(transform.position, WorldGame.Instance.PlayerTransform.position, 0.1f);
        }
        
        // dist was measured before this frame's move, so the gem deactivates one frame after its
        // distance drops below 0.5.
        if (dist<0.5f)
            gameObject.SetActive(false);
	}
}
