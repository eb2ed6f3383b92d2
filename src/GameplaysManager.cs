using UnityEngine;

// The gameplay under way (open world, fight, kill-QTE, beast QTEs) and the fight's rules for the player: damage,
// critical and stun values from the equipment, health and shield by rank, combos, boosters, the poisoned status,
// the battle's start, win and loss; loot odds and respawn times of the world's tappable items.
// Lives on the object tagged "GameManagers" (beside GameManager, so it hears "OnSetupNewBattle").
public class GameplaysManager : Manager<GameplaysManager>
{
	public static GameplaysManager Instance { get { return Manager<GameplaysManager>.Get(); } }

	public enum GameplayTypes
	{
		None,
		OpenWorld,
		Fight,
		KillQTE,
		SpamBubbles,
		Resist,
		Throw,
		Pump
	}

	public enum GameplayChangeConditions
	{
		None,
		BeastHealthUnderPerc,
		BeastHealthUnderPercAndAttack
	}

	public enum MinionAttackTypes
	{
		SingleCompanion,
		SingleCompanionFree,
		Double,
		Triple,
		DoubleCompanion
	}

	public enum PlayerStatusChanges
	{
		None,
		normal,
		poisoned
	}

	// What the player is hit by (sent with "OnNotifyHit" to the player).
	public struct HitByBeastData
	{
		public GameObject beastGO;
		public AttackMoveData hitByMove;
		public Character characterComp;
	}

	public GameplayTypes currentGameplayType = GameplayTypes.None;
	public bool completedBattle;
	public bool IsFakeCutscene;
	public PlayerStatusChanges CurrentPlayerStatus = PlayerStatusChanges.normal;

	// player's fight values, refreshed from the equipment levels when a battle starts
	public float PlayerDamage;
	public float PlayerCriticalDamage;
	public float blockStunDamage = 25f;
	public float evadeStunDamage = 35f;

	public float baseDamage = 10f;
	public float damagePerSwordLevel = 2f;
	public float criticalCoeff = 2f;
	public int baseHealth = 100;
	public int healthPerPlayerLevel = 5;
	public int healthPerArmorLevel = 10;
	public int baseShield = 20;
	public int shieldPerShieldLevel = 4;
	public float boosterPerc = 25f;

	// combos: a bonus damage every comboStep evades/blocks in a row
	public int comboStep = 5;
	public int comboBonusDamage = 5;

	// world loot: 1 in N
	public int itemFindingProb = 20;
	public int itemFindingProbMC = 20;
	public int RespawnTime_Min_Healing_Items = 60;
	public int RespawnTime_Max_Healing_Items = 120;
	public int RespawnTime_Min_Tapping_Items = 60;
	public int RespawnTime_Max_Tapping_Items = 120;

	public float defeatReturnDelay = 3f;

	protected bool m_bSwordBooster;
	protected bool m_bShieldBooster;
	protected bool m_bArmorBooster;
	protected int m_iCombo;
	protected float m_fNextPoisonTime = -1f;
	protected float m_fDefeatTime = -1f;
	// the battle's record for the level-4 achievements: blocked, hurt, its start
	protected bool m_bHasBlocked;
	protected bool m_bTookDamage;
	protected float m_fBattleStartTime;

	public bool IsFightGameplay()
	{
		// Every type but OpenWorld and None counts as a fight, the QTEs included.
		return currentGameplayType != GameplayTypes.OpenWorld && currentGameplayType != GameplayTypes.None;
	}

	public bool SwordBoosterActive() { return m_bSwordBooster; }
	public bool ShieldBoosterActive() { return m_bShieldBooster; }
	public bool ArmorBoosterActive() { return m_bArmorBooster; }

	public int MaxPlayerHealthBasedOnRank()
	{
		// Level 3 with armor 2 gives 100 + 15 + 20 = 135; with the booster 168.75, truncated to
		// 168.
		float fHealth = baseHealth + healthPerPlayerLevel * GameData.PlayerLevel + healthPerArmorLevel * GameData.ArmorLevel;
		if (EmblemOfTheCastle.EnabledAbility)
		{
			fHealth += EmblemOfTheCastle.value1;
		}
		if (m_bArmorBooster)
		{
			fHealth *= 1f + boosterPerc * 0.01f;
		}
		return (int)fHealth;
	}

	public int MaxPlayerShieldBasedOnRank()
	{
		// Shield level 5 gives 20 + 20 = 40; with the booster 50.
		float fShield = baseShield + shieldPerShieldLevel * GameData.ShieldLevel;
		if (m_bShieldBooster)
		{
			fShield *= 1f + boosterPerc * 0.01f;
		}
		return (int)fShield;
	}

	// Bonus damage of the current combo (called on each hit the player lands).
	public int CheckCombo()
	{
		// Integer division: a combo of 12 with step 5 gives 2 × 5 = 10 bonus, and a combo under 5
		// gives none. comboStep must not be 0.
		return (m_iCombo / comboStep) * comboBonusDamage;
	}

	public void RefreshPlayerValues()
	{
		// Sword level 4 gives 10 + 8 = 18, 22.5 with the booster, and a critical of 45.
		PlayerDamage = baseDamage + damagePerSwordLevel * GameData.SwordLevel;
		if (m_bSwordBooster)
		{
			PlayerDamage *= 1f + boosterPerc * 0.01f;
		}
		PlayerCriticalDamage = PlayerDamage * criticalCoeff;
	}

	public void OnChangeGameplay(GameplayTypes eType)
	{
		currentGameplayType = eType;
		GameObject pPlayer = GameManager.Instance.playerGO;
		SendGameplayChanged(pPlayer);
		if (Camera.main != null)
		{
			SendGameplayChanged(Camera.main.gameObject);
		}
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		if (pBattle != null)
		{
			SendGameplayChanged(pBattle);
			BattleData pData = pBattle.GetComponent<BattleData>();
			if (pData != null && pData.mainBeastGO != null)
			{
				SendGameplayChanged(pData.mainBeastGO);
			}
		}
	}

	// The same from data that names the gameplay (cutscene events pass text).
	void OnSetGameplay(string strType)
	{
		// Enum.Parse is case-sensitive and throws on a name that is not a GameplayTypes value.
		OnChangeGameplay((GameplayTypes)System.Enum.Parse(typeof(GameplayTypes), strType));
	}

	// Its LogicsManager switches its logics and cameras; an inactive object (a dead beast) gets them switched here.
	void SendGameplayChanged(GameObject pObj)
	{
		if (pObj == null)
		{
			return;
		}
		// An inactive object does not run the OnGameplayChanged handler, so its logics are
		// switched directly below.
		if (pObj.activeInHierarchy)
		{
			pObj.SendMessage("OnGameplayChanged", currentGameplayType, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Logic[] pLogics = pObj.GetComponents<Logic>();
		for (int i = 0; i < pLogics.Length; i++)
		{
			// Only the logics of the new gameplay stay enabled.
			pLogics[i].enabled = pLogics[i].gameplayType == currentGameplayType;
		}
	}

	// A monster spawner set up its battle (GameManager keeps it as the current one): init it and offer the boosters.
	void OnSetupNewBattle(GameObject pBattleGO)
	{
		completedBattle = false;
		// Boosters are cleared before RefreshPlayerValues so the new battle's damage carries none
		// over from the last one.
		m_bSwordBooster = m_bShieldBooster = m_bArmorBooster = false;
		m_iCombo = 0;
		m_fDefeatTime = -1f;
		CurrentPlayerStatus = PlayerStatusChanges.normal;
		m_fNextPoisonTime = -1f;
		m_bHasBlocked = m_bTookDamage = false;
		// Battle time and poison ticks use the master time source, not Time.time.
		m_fBattleStartTime = TimeManager.Instance.MasterSource.TotalTime;
		RefreshPlayerValues();

		// This is set before the OnInitBattle messages so their receivers already see this battle
		// as current.
		GameManager.Instance.currentBattleGO = pBattleGO;
		MonsterSpawner pSpawner = pBattleGO.GetComponentInParent<MonsterSpawner>();
		GameManager.Instance.currentMonsterSpawnerGO = pSpawner != null ? pSpawner.gameObject : null;
		// The battle object must carry a BattleData; it is used below without a null check.
		BattleData pData = pBattleGO.GetComponent<BattleData>();
		GameObject pPlayer = GameManager.Instance.playerGO;
		pBattleGO.BroadcastMessage("OnInitBattle", pData, SendMessageOptions.DontRequireReceiver);
		pPlayer.SendMessage("OnInitBattle", pData, SendMessageOptions.DontRequireReceiver);
		if (pData.mainBeastGO != null)
		{
			// The main beast is activated before its OnInitBattle.
			pData.mainBeastGO.SetActive(true);
			pData.mainBeastGO.SendMessage("OnInitBattle", pData, SendMessageOptions.DontRequireReceiver);
		}
		if (pData.minionLeft != null)
		{
			pData.minionLeft.SendMessage("OnInitBattle", pData, SendMessageOptions.DontRequireReceiver);
		}
		if (pData.minionRight != null)
		{
			pData.minionRight.SendMessage("OnInitBattle", pData, SendMessageOptions.DontRequireReceiver);
		}
		// Health and shield maxima are sent after init and come without boosters, since those were
		// just cleared.
		pPlayer.SendMessage("OnResetHealthOnlyMax", MaxPlayerHealthBasedOnRank(), SendMessageOptions.DontRequireReceiver);
		pPlayer.SendMessage("OnResetShieldEnergyOnlyMax", MaxPlayerShieldBasedOnRank(), SendMessageOptions.DontRequireReceiver);

		if (WorldGame.Instance != null)
		{
			WorldGame.Instance.Player.enabled = false;
		}
		UIManager.Instance.GoToPage("IngamePage");
		UIManager.Instance.PushPopup("FightBoostPopup");
	}

	// The boost popup closed: the battle's opening cutscene, or straight to the fight when it has none.
	void OnBoosterSkip()
	{
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		if (pBattle == null)
		{
			return;
		}
		pBattle.SendMessage("OnStartCutscene", SendMessageOptions.DontRequireReceiver);
		// A cutscene started by OnStartCutscene is already playing when the message returns; with
		// none, the fight starts now.
		if (!CutscenesManager.Instance.InCutscene())
		{
			OnStartFight();
		}
	}

	// First stage and fight gameplay (also the last event of a battle's opening cutscene).
	void OnStartFight()
	{
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		if (pBattle == null)
		{
			return;
		}
		BattleData pData = pBattle.GetComponent<BattleData>();
		// The first stage is entered only while none is yet active, so a second call does not skip
		// a stage.
		if (pData.CurrentSliceIdx == 0)
		{
			pBattle.SendMessage("OnChangeSlice");
		}
		OnChangeGameplay(GameplayTypes.Fight);
		UIManager.Instance.GoToPage("IngamePage");
	}

	void OnActivateSwordBooster()
	{
		AchievementsManager.Instance.AddStep("Blessed", 1);
		m_bSwordBooster = true;
		RefreshPlayerValues();
	}

	void OnActivateShieldBooster()
	{
		AchievementsManager.Instance.AddStep("Blessed", 1);
		m_bShieldBooster = true;
		// Unlike the sword booster, which only raises damage, this refills the shield to its
		// boosted maximum mid-battle.
		GameManager.Instance.playerGO.SendMessage("OnResetShieldEnergy", MaxPlayerShieldBasedOnRank(), SendMessageOptions.DontRequireReceiver);
	}

	void OnActivateArmorBooster()
	{
		AchievementsManager.Instance.AddStep("Blessed", 1);
		m_bArmorBooster = true;
		// This refills health to the boosted maximum.
		GameManager.Instance.playerGO.SendMessage("OnResetHealth", MaxPlayerHealthBasedOnRank(), SendMessageOptions.DontRequireReceiver);
	}

	void OnComboEvade()
	{
		AddCombo();
	}

	void OnComboBlock(bool bPerfect)
	{
		AddCombo();
		if (bPerfect)
		{
			// A perfect block counts twice toward the combo.
			AddCombo();
		}
	}

	void AddCombo()
	{
		m_iCombo++;
		UICombos pCombos = GetCombos();
		if (pCombos != null)
		{
			pCombos.Hit(m_iCombo);
		}
	}

	void OnPlayerBeingHit()
	{
		StopComboCounter();
	}

	// A combo of 6 and more ends: one for "StreetFighter".
	void StopComboCounter()
	{
		if (m_iCombo >= 6)
		{
			AchievementsManager.Instance.AddStep("StreetFighter", 1);
		}
		if (m_iCombo > 0)
		{
			UICombos pCombos = GetCombos();
			if (pCombos != null)
			{
				pCombos.CombosExpired();
			}
		}
		// The combo is reset even when it was already 0.
		m_iCombo = 0;
	}

	UICombos GetCombos()
	{
		if (WorldGame.Instance == null || WorldGame.Instance.BattleHUD == null)
		{
			return null;
		}
		return WorldGame.Instance.BattleHUD.GetComponentInChildren<UICombos>();
	}

	void OnPlayerHasBlocked(bool bPerfect)
	{
		m_bHasBlocked = true;
	}

	void OnAddPlayerDamage(int iDamage)
	{
		if (iDamage > 0)
		{
			m_bTookDamage = true;
		}
	}

	// Shield damage is neither a block nor a wound for the battle's record.
	void OnAddShieldDamage(int iDamage)
	{
	}

	void OnPlayerStatusChange(PlayerStatusChanges eStatus)
	{
		CurrentPlayerStatus = eStatus;
		if (eStatus == PlayerStatusChanges.poisoned)
		{
			BattleData pData = GameManager.Instance.currentBattleGO.GetComponent<BattleData>();
			m_fNextPoisonTime = TimeManager.Instance.MasterSource.TotalTime + pData.statusChangeFrequency;
			Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("poisoned"), true);
		}
		else
		{
			m_fNextPoisonTime = -1f;
		}
	}

	void Update()
	{
		float fTime = TimeManager.Instance.MasterSource.TotalTime;
		// A time of -1 means no poison. Ticks are due only in Fight gameplay, so during a QTE a
		// due tick waits for the fight.
		if (m_fNextPoisonTime > 0f && fTime >= m_fNextPoisonTime && currentGameplayType == GameplayTypes.Fight)
		{
			GameObject pBattle = GameManager.Instance.currentBattleGO;
			Character pPlayer = GameManager.Instance.playerGO.GetComponent<Character>();
			if (pBattle == null || pPlayer.IsDead || completedBattle)
			{
				m_fNextPoisonTime = -1f;
				CurrentPlayerStatus = PlayerStatusChanges.normal;
			}
			else
			{
				BattleData pData = pBattle.GetComponent<BattleData>();
				// The tick period is at least 0.1s, so a frequency of 0 cannot damage every frame.
				m_fNextPoisonTime = fTime + Mathf.Max(0.1f, pData.statusChangeFrequency);
				pPlayer.SendMessage("OnHealthDamage", (int)pData.statusChangeValue);
				if (pPlayer.IsDead)
				{
					pPlayer.SendMessage("OnStatusKillPlayer", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		// A time of -1 means no defeat pending; otherwise the surrender comes defeatReturnDelay
		// seconds after death.
		if (m_fDefeatTime > 0f && fTime >= m_fDefeatTime)
		{
			m_fDefeatTime = -1f;
			OnPlayerSurrender();
		}
	}

	// The player's health reached zero: a potion revives him, else he loses the battle.
	void OnPlayerDead()
	{
		StopComboCounter();
		CurrentPlayerStatus = PlayerStatusChanges.normal;
		m_fNextPoisonTime = -1f;
		UIIngamePage pHUD = WorldGame.Instance != null ? WorldGame.Instance.BattleHUD : null;
		// A revive is offered only with a potion and a battle HUD; otherwise the defeat timer
		// runs.
		if (GameData.Potions > 0 && pHUD != null)
		{
			m_fDefeatTime = -1f;
			pHUD.ShowReviveMenu(true);
		}
		else
		{
			m_fDefeatTime = TimeManager.Instance.MasterSource.TotalTime + defeatReturnDelay;
		}
	}

	// Drinks a potion: full health and shield, the fight goes on.
	public void OnPlayerRevive()
	{
		AchievementsManager.Instance.AddStep("Revive", 1);
		GameData.RemovePotions(1);
		AchievementsManager.Instance.AddStep("DrinkPots", 1);
		QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.DrinkPotion);
		GameObject pPlayer = GameManager.Instance.playerGO;
		pPlayer.SendMessage("OnRevive", true);
		pPlayer.SendMessage("OnResetShieldEnergy", MaxPlayerShieldBasedOnRank(), SendMessageOptions.DontRequireReceiver);
		pPlayer.SendMessage("OnIdle", SendMessageOptions.DontRequireReceiver);
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		if (pBattle != null)
		{
			pBattle.SendMessage("OnNotifyPlayerRevive", SendMessageOptions.DontRequireReceiver);
		}
	}

	// Gives the battle up: back to the world with a little health, the beast heals.
	public void OnPlayerSurrender()
	{
		GameObject pPlayer = GameManager.Instance.playerGO;
		Character pChar = pPlayer.GetComponent<Character>();
		pPlayer.SendMessage("OnRevive", false);
		// The player comes back with a quarter of the maximum, at least 1: a maximum of 135 gives
		// 33.
		pChar.SetHp(Mathf.Max(1, MaxPlayerHealthBasedOnRank() / 4), MaxPlayerHealthBasedOnRank());
		GameObject pSpawner = GameManager.Instance.currentMonsterSpawnerGO;
		// The battle and spawner are read before ReturnToWorld clears the current battle.
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		if (pBattle != null)
		{
			BattleData pData = pBattle.GetComponent<BattleData>();
			if (pData.mainBeastGO != null)
			{
				pData.mainBeastGO.SendMessage("OnRevive", true, SendMessageOptions.DontRequireReceiver);
			}
		}
		ReturnToWorld();
		if (pSpawner != null)
		{
			pSpawner.SendMessage("OnPlayerSurrendered", SendMessageOptions.DontRequireReceiver);
			pSpawner.SendMessage("OnRespawnBattle", SendMessageOptions.DontRequireReceiver);
		}
	}

	// The last stage ended: rewards, the spawner's respawn timer, the reward page.
	void OnBattleSuccess()
	{
		// This guards against a second success message for the same battle paying its rewards
		// twice.
		if (completedBattle)
		{
			return;
		}
		completedBattle = true;
		OnChangeGameplay(GameplayTypes.None);
		StopComboCounter();
		CurrentPlayerStatus = PlayerStatusChanges.normal;
		m_fNextPoisonTime = -1f;
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		BattleData pData = pBattle.GetComponent<BattleData>();
		GameObject pSpawner = GameManager.Instance.currentMonsterSpawnerGO;
		if (pSpawner != null)
		{
			pSpawner.SendMessage("OnBattleSuccess", SendMessageOptions.DontRequireReceiver);
		}
		if (pData.Difficulty == MonsterSpawner.SpawnDifficulty.nightmare)
		{
			if (!m_bTookDamage)
			{
				AchievementsManager.Instance.AddStep("WinCleanBattle", 1);
			}
			if (!m_bHasBlocked)
			{
				AchievementsManager.Instance.AddStep("NoShield", 1);
			}
			// A nightmare win counts as fast when it takes under 35s of master time from
			// OnSetupNewBattle.
			if (TimeManager.Instance.MasterSource.TotalTime - m_fBattleStartTime < 35f)
			{
				AchievementsManager.Instance.AddStep("WinFastBattle", 1);
			}
		}
		// The XP and coin values are truncated to whole numbers.
		int iXP = (int)pData.basicXP;
		int iCoins = (int)pData.basicCoins;
		GameData.AddExp(iXP);
		GameData.AddGold(iCoins);
		if (pData.gems > 0)
		{
			GameData.AddGems(pData.gems);
		}
		UIManager.Instance.GoToPage("RewardPage");
		// ActivePage is read after GoToPage, so it is the reward page if that exists.
		UIRewardPage pPage = UIManager.Instance.ActivePage.GetComponent<UIRewardPage>();
		if (pPage != null)
		{
			pPage.Setup(iXP, iCoins, pData.gems);
		}
	}

	// Back to the open world after a battle (reward page closed, or surrender).
	public void ReturnToWorld()
	{
		// Boosters end with the battle; refreshing gives the world damage without them.
		m_bSwordBooster = m_bShieldBooster = m_bArmorBooster = false;
		RefreshPlayerValues();
		OnChangeGameplay(GameplayTypes.OpenWorld);
		GameManager.Instance.currentBattleGO = null;
		if (WorldGame.Instance != null)
		{
			WorldGame.Instance.Player.enabled = true;
		}
	}
}
