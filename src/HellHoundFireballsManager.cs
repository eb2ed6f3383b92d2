/*
 * Throws a hell hound fireball fetched from EposEffects from one of three start points toward a
 * matching target, chosen by the requesting character, and records when it was thrown.
 */
using UnityEngine;

public class HellHoundFireballsManager : MonoBehaviour
{
	// Inspector Data

	public Transform startTrCenter;
	public Transform startTrLeft;
	public Transform startTrRight;

	public Transform fireball_target_center;
	public Transform fireball_target_left;
	public Transform fireball_target_right;

	// Private Data

    protected GameplaysManager gameplaysManager;
    /// <summary>
    /// Stays -1 until the first throw sets it to the master clock's total time.
    /// </summary>
    protected float lastThrowTime = -1;


	public static int GetBehaviourID()
    {
		return -479631549;
    }


    void OnProjectileThrowRequest( Character characterComp )
    {
        float timElapsed = TimeManager.Instance.MasterSource.TotalTime;

		EposFireball fireball = EposEffects.Instance.GetHellHoundFireball().GetComponent<EposFireball>();

		Transform startTr = this.startTrCenter;
		Transform target = this.fireball_target_center;

		// Non-minions use the center pair; minions use the left or right pair depending on
		// IsLeftMinion.
		if ( characterComp.IsMinion )
		{
			if ( characterComp.IsLeftMinion )
			{
				startTr = this.startTrLeft;
				target = this.fireball_target_left;
			}
			else
			{
				startTr = this.startTrRight;
				target = this.fireball_target_right;
			}
		}

		fireball.gameObject.SetActive( true );
		fireball.Throw( startTr, target );

        this.lastThrowTime = timElapsed;
    }


	private void Awake()
	{
		this.gameplaysManager = GameplaysManager.Instance;
	}
}
