/*
 * Places one monster encounter in the world: it starts a battle when triggered, shows or hides its
 * monster by distance to the player, and re-arms itself after a win once a delay has passed. It
 * works in one of two modes. In the first, a BattleData already sits among its children and is set
 * up in Awake. In the second, a battlePrefab is linked in only when a battle starts, and between
 * battles only the main beast stands in the world. Win and surrender set respawnTime or clear the
 * linked battle, and Update reads that state on a randomised throttle.
 */
using System;
using UnityEngine;
public class MonsterSpawner : MonoBehaviour
{
	public enum SpawnDifficulty
	{
		easy,
		medium,
		hard,
		nightmare,
		hell
	}
	public bool lookAtPlayer = true;
	public bool relativizePositions = true;
	public MonsterSpawner.SpawnDifficulty difficulty = MonsterSpawner.SpawnDifficulty.medium;
	public float respawnDelay = 180f;
	public bool useConfigRespawn = true;
	public float visibleDistance = 75f;
	protected GameManager gameManager;
	protected int currentMinionsCount;
	protected BattleData battleData;
	protected bool awaken;
	public GameObject battleTrigger;
	public GameObject wanderArea;
	public Cutscene cutsceneAfterReward;
	public Dialog DialogAfterReward;
	public bool DelayedDialog;
	public bool lockBeast;
	public int minMinions;
	public int maxMinions;
	public bool forceLeftMinion;
	public bool forceRightMinion;
	public bool dontHideForDist;
	public GameObject[] objectsToHide;
	public GameObject[] objectsToReactivate;
	public GameObject battlePrefab;
	/// <summary>
	/// Negative means no respawn is pending; OnBattleSuccess sets an absolute TotalTime deadline
	/// and Update resets it to -1 once it has respawned.
	/// </summary>
	protected float respawnTime = -1f;
	/// <summary>
	/// Earliest TotalTime at which Update may run its distance check again.
	/// </summary>
	protected float nextUpdateTime = -1f;
	protected GameObject mainBeastOnly;
	protected Character mainBeastOnlyCharacter;
	public GameObject MainBeastOnly
	{
		get
		{
			return this.mainBeastOnly;
		}
	}
	private void OnEnable()
	{
		// Makes the first distance check after enabling run at once instead of waiting out an old
		// deadline.
		this.nextUpdateTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	private void OnBattleTriggered()
	{
		UnityEngine.Debug.Log("battle triggered");
		// In prefab mode the shared prefab is re-parented under this spawner at identity local
		// transform, handed the main beast, reset and initialised before the battle starts.
		if (this.battlePrefab != null)
		{
			UnityEngine.Debug.Log("linking battle");
			this.battlePrefab.SetActive(true);
			this.battlePrefab.transform.parent = base.transform;
			this.battlePrefab.transform.localPosition = Vector3.zero;
			this.battlePrefab.transform.localRotation = Quaternion.identity;
			this.battlePrefab.transform.localScale = Vector3.one;
			this.battleData = this.battlePrefab.GetComponent<BattleData>();
			this.battleData.mainBeastGO = this.mainBeastOnly;
			this.battleData.BroadcastMessage("OnRespawnBattle");
			this.battleData.InitBasedOnMonsterSpawner(this.maxMinions, this.forceLeftMinion, this.forceRightMinion, this.relativizePositions, false);
		}
		// With no battle in either mode there is nothing to start.
		if (this.battleData == null)
		{
			return;
		}
		this.battleData.gameObject.SetActive(true);
		this.battleTrigger.SetActive(false);
		// Integer Random.Range excludes its upper bound, hence +1. For example, min 1 and max 3
		// gives 1, 2 or 3 minions.
		this.currentMinionsCount = UnityEngine.Random.Range(this.minMinions, this.maxMinions + 1);
		this.battleData.gameObject.SendMessage("SetMinionsCount", this.currentMinionsCount);
		this.battleData.gameObject.SendMessage("SetDifficulty", this.difficulty);
		this.gameManager.SendMessage("OnSetupNewBattle", this.battleData.gameObject);
		// These stay hidden for the fight; OnBattleSuccess reactivates them.
		for (int i = 0; i < this.objectsToHide.Length; i++)
		{
			this.objectsToHide[i].SetActive(false);
		}
		if (BattlesManager.Instance != null)
		{
			BattlesManager.Instance.OnBattleStarted(base.gameObject);
		}
	}
	private void OnRespawnBattle()
	{
		this.battleTrigger.SetActive(true);
		UnityEngine.Debug.Log("RESPAWN BATTLE");
		if (this.battleData != null)
		{
			this.battleData.gameObject.SetActive(true);
			if (this.battleData.gameObject.activeSelf)
			{
				this.battleData.gameObject.BroadcastMessage("OnRespawnBattle");
			}
		}
		else
		{
			// In prefab mode battleData has been released after the last battle, so the main beast
			// is revived directly.
			this.mainBeastOnly.SetActive(true);
			this.mainBeastOnly.SendMessage("OnRevive", true);
			this.mainBeastOnly.SendMessage("OnIdle");
		}
		KGFMapIcon mapIcon = base.GetComponentInChildren<KGFMapIcon>();
		if (mapIcon != null)
		{
			mapIcon.SetVisibility(true, true);
		}
	}
	private void OnPlayerSurrendered()
	{
		// Detaches the prefab from the beast, hides it and drops the reference, so the next
		// trigger links it again from scratch.
		if (this.battlePrefab != null)
		{
			this.battleData.mainBeastGO = null;
			this.battleData.gameObject.SetActive(false);
			this.battleData = null;
		}
		if (BattlesManager.Instance != null)
		{
			BattlesManager.Instance.OnBattleFinished();
		}
	}
	private void OnBattleSuccess()
	{
		KGFMapIcon mapIcon = base.GetComponentInChildren<KGFMapIcon>();
		// A respawnDelay of zero or less means the encounter never respawns. Otherwise the
		// deadline is absolute. For example, TotalTime 500 plus a delay of 180 gives a respawnTime
		// of 680.
		if (this.respawnDelay > 0f)
		{
			if (this.useConfigRespawn)
			{
				this.respawnTime = TimeManager.Instance.MasterSource.TotalTime + (int)BeastQuestDataLoader.Instance.GetConfigValue("Monster_Respawn_Time");
			}
			else
			{
				this.respawnTime = TimeManager.Instance.MasterSource.TotalTime + this.respawnDelay;
			}
		}
		if (mapIcon != null)
		{
			mapIcon.SetVisibility(false, true);
		}
		this.battleData.SaveUniqueData();
		for (int i = 0; i < this.objectsToHide.Length; i++)
		{
			this.objectsToHide[i].SetActive(true);
		}
		// mainBeastOnly is set only in prefab mode, where the battle is released after every
		// fight.
		if (this.mainBeastOnly != null)
		{
			this.battleData.mainBeastGO = null;
			this.battleData = null;
		}
		if (BattlesManager.Instance != null)
		{
			BattlesManager.Instance.OnBattleFinished();
		}
	}
	private void Awake()
	{
		this.gameManager = GameManager.Instance;
		this.battleData = base.transform.GetComponentInChildren<BattleData>();
		// A spawner with no battle in either mode removes itself.
		if (this.battleData == null && this.battlePrefab == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (this.battlePrefab == null)
		{
			this.battleData.InitBasedOnMonsterSpawner(this.maxMinions, this.forceLeftMinion, this.forceRightMinion, this.relativizePositions, true);
		}
		else
		{
			// Prefab mode needs a child carrying BeastFightLogic; that object is the beast shown
			// between fights.
			this.mainBeastOnly = base.transform.GetComponentInChildren<BeastFightLogic>().gameObject;
			this.mainBeastOnlyCharacter = this.mainBeastOnly.GetComponent<Character>();
		}
		this.awaken = true;
	}
	private void Update()
	{
		if (this.battleData == null && this.battlePrefab == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		// Nothing is updated while neither Tom nor Elenna is under player control.
		bool elennaControlled = WorldGame.Instance.ElennaNPC != null && WorldGame.Instance.ElennaNPC.IsControlledByPlayer();
		if (!WorldGame.Instance.Player.enabled && !elennaControlled)
		{
			return;
		}
		if (this.dontHideForDist)
		{
			return;
		}
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;
		if (totalTime < this.nextUpdateTime)
		{
			return;
		}
		// Next check comes 0.12 to 0.32 later (0.02 times an integer from 0 to 10), which spreads
		// spawners' checks across frames.
		this.nextUpdateTime = totalTime + 0.12f + 0.02f * UnityEngine.Random.Range(0, 11);
		// Comparing squared values avoids a square root; a visibleDistance of 75 gives a threshold
		// of 5625.
		float sqrDistance = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - base.transform.position);
		if (sqrDistance > this.visibleDistance * this.visibleDistance)
		{
			// A due respawn happens only while the player is out of range, and the encounter is
			// hidden again straight after until the player comes near.
			if (this.respawnTime > 0f && totalTime > this.respawnTime)
			{
				this.respawnTime = -1f;
				if (this.battleData != null)
				{
					this.battleData.gameObject.SetActive(true);
				}
				if (this.mainBeastOnly != null)
				{
					this.mainBeastOnly.SetActive(true);
				}
				this.OnRespawnBattle();
			}
			if (this.battleData != null)
			{
				this.battleData.gameObject.SetActive(false);
			}
			else
			{
				this.mainBeastOnly.SetActive(false);
			}
		}
		else
		{
			if (this.battleData != null)
			{
				this.battleData.gameObject.SetActive(true);
			}
			else
			{
				// The beast stays visible while its death is playing out (DeadTime above zero).
				// After that it is hidden if it is dead or waiting to respawn.
				bool awaitingRespawn = this.respawnDelay > 0f && this.respawnTime > 0f;
				bool dying = this.mainBeastOnlyCharacter.DeadTime > 0f;
				bool active = true;
				if (dying)
				{
					active = true;
				}
				else
				{
					if (this.mainBeastOnlyCharacter.IsDead)
					{
						active = false;
					}
					if (awaitingRespawn)
					{
						active = false;
					}
				}
				this.mainBeastOnly.SetActive(active);
			}
		}
	}
}
