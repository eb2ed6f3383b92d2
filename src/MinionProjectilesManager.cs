/*
 * Handles throw and reload request messages for a minion: a throw broadcasts that the weapon be
 * hidden and launches the projectile in slot 0 from startTr toward targetTr, and a reload
 * broadcasts that it be shown again.
 */
using UnityEngine;

public class MinionProjectilesManager : MonoBehaviour
{
	protected GameplaysManager gameplaysManager;
	
	public MinionProjectile[] projectiles;
	public GameObject gfxToHide;
	public Transform startTr;
	public Transform targetTr;

	public static int GetBehaviourID()
	{
		return -1565376828;
	}

	private void OnDisable()
	{
		// A slot that is still empty is skipped.
		if (projectiles[0] != null)
		{
			projectiles[0].gameObject.SetActive(false);
		}
	}

	private void OnProjectileThrowRequest()
	{
		// An empty slot 0 is filled from the dagger matching the minion's side, so later throws
		// reuse that same projectile.
		if (projectiles[0] == null)
		{
			if (gameObject.GetComponent<Character>().IsLeftMinion)
			{
				projectiles[0] = EffectsManager.Instance.gameObject.GetComponent<NanookEffects>().leftDagger.GetComponent<MinionProjectile>();
				gfxToHide = EffectsManager.Instance.gameObject.GetComponent<NanookEffects>().leftDaggerToHide;
			}
			else
			{
				projectiles[0] = EffectsManager.Instance.gameObject.GetComponent<NanookEffects>().rightDagger.GetComponent<MinionProjectile>();
				gfxToHide = EffectsManager.Instance.gameObject.GetComponent<NanookEffects>().rightDaggerToHide;
			}
		}

		gameObject.BroadcastMessage("OnHideMinionWeapon");
		projectiles[0].gameObject.SetActive(true);

		// Throw is told whether the current gameplay is the kill QTE.
		bool isQteProjectile = gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.KillQTE;

		projectiles[0].Throw(startTr, targetTr.position, isQteProjectile);
	}

	private void OnProjectileReloadRequest()
	{
		gameObject.BroadcastMessage("OnShowMinionWeapon");
	}

	private void Awake()
	{
		gameplaysManager = GameplaysManager.Instance;
	}
}
