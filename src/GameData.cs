/*
 * Holds the player's progress and currencies as static fields that any part of the game reads and
 * changes directly. Load copies values from the database's PlayerData and GlobalData records and
 * from generic key-value entries into these statics. Gameplay methods change a field, refresh
 * whichever HUD is active and then ask DataManager to save. SavePlayerDataInternal and
 * SaveGlobalDataInternal copy the fields back into the records. Gold and gems live in AntiCheatInt
 * objects that are null until Load runs, so Gold, Gems and every Add or Remove method for them
 * need Load to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System;
using BlowFishCS;

public class GameData
{
	private static BlowFish bfForKey = new BlowFish ("0000000000000000");
	
	public static bool Loaded = false;

	/// <summary>
	/// Prefixes joined with a world type's name to form per-world generic data keys, for example
	/// gemsFoundedId + type.ToString().
	/// </summary>
	public static readonly string gemsFoundedId 	= "gems_found_";
	public static readonly string gemsSpentId 		= "gems_spent_";
	
	// Player
	public static int PlayerLevel = 0;
	public static int PlayerExp = 0;
	public static int PlayerExpNext = 0;
	
	public static int ArmorLevel = 0;
	public static int SwordLevel = 0;
	public static int ShieldLevel = 0;
	
	public static int CurrentHP = 0;
	public static int CurrentShieldEnergy = 0;
	
	// Unlocked Stages
	public static bool UnlockedStageNanook = false;
	public static bool UnlockedStageSepron = false;
	public static bool UnlockedStageEpos = false;

	// Last Gate
	public static string LastGateName = "";

	// Stage Status
	public static bool NanookStarted = false;
	public static bool SepronStarted = false;
	public static bool EposStarted = false;
	
	public static bool PlayerDied = false;
	
	// Inventory
	public static int Gold { get { return Crypto01.GetValue(); } }
	public static int Gems { get { return Crypto02.GetValue(); } }
	
	public static int Potions = 0;

	public static int CurrentWorldGemsFounded = 0;
	public static int CurrentWorldGemsSpent = 0;

	public static int AduroAttempts = 0;
	public static int AduroNoWins = 0;
	
	/// <summary>
	/// Copied to and from PlayerData with the other player stats, so it is saved per player record.
	/// </summary>
	public static int TempCollectedTreasures = 0;

	//player rewards
	public static bool HasCoinsDoubler = false;
	public static bool HasCoinsProtection = false;
	public static bool HasCartographer = false;
	public static bool HasCollector = false;

	// Propmts
	public static bool GoldHelpShown = false;
	/// <summary>
	/// Running total of every amount passed to AddGold, including negative ones and amounts lost to
	/// clamping.
	/// </summary>
	public static int GoldHelp = 0;
	public static readonly int GOLD_HELP_VALUE_TRIGGER = 300;

	/// <summary>
	/// Cached on first use by ApplyCoinsMultiplier; zero or less means not fetched yet.
	/// </summary>
	protected static float doublerMultiplier = 0f;
	/// <summary>
	/// Filled lazily from the "LevelCap" config value by GetLevelMax, HasHitLevelCap and LevelUp;
	/// zero or less means not fetched yet.
	/// </summary>
	protected static int levelCap = 0;
	/// <summary>
	/// A negative value means no big mold win yet this session, which makes the first check
	/// succeed.
	/// </summary>
	protected static float lastBigMoldWinTime = -1f;

	public static string GetGemsFoundedByWorld(WorldGame.WorldType type)
	{
		// Returns the stored text unparsed; the second argument is passed as the fallback value,
		// and callers must parse it as Load does.
		return DataManager.GetGenericData(gemsFoundedId + type.ToString(),0);
	}

	public static string GetGemsSpentByWorld(WorldGame.WorldType type)
	{
		return DataManager.GetGenericData(gemsSpentId + type.ToString(),0);
	}
	
	/// <summary>
	/// Writes the static player fields into the PlayerData record returned by the database.
	/// </summary>
	public static void SavePlayerDataInternal()
	{	
		// Player Stats
		PlayerData oPlayerData = WorldGame.Instance.BeastQuestDB.GetPlayerData();
		oPlayerData.PlayerLevel = PlayerLevel;
		oPlayerData.PlayerExp = PlayerExp;
		oPlayerData.PlayerExpNext = PlayerExpNext;
		
		oPlayerData.ArmorLevel = ArmorLevel;
		oPlayerData.SwordLevel = SwordLevel;
		oPlayerData.ShieldLevel = ShieldLevel;
		oPlayerData.CurrentHP = CurrentHP;
		oPlayerData.CurrentShieldEnergy = CurrentShieldEnergy;
		oPlayerData.TempCollectedTreasures = TempCollectedTreasures;

		// An empty gate name is replaced before saving, and the static field keeps the
		// replacement.
		if (string.IsNullOrEmpty(LastGateName))
		{
			LastGateName = "TP_BaseCamp";
		}
		oPlayerData.LastGateName = LastGateName;
	}
	
	/// <summary>
	/// Writes the static global fields into the GlobalData record; some values go to generic
	/// key-value entries instead.
	/// </summary>
	public static void SaveGlobalDataInternal()
	{
		// Global Data
		GlobalData oGlobalData = WorldGame.Instance.BeastQuestDB.GetGlobalData();
		oGlobalData.UnlockedStageNanook = UnlockedStageNanook;
		oGlobalData.UnlockedStageSepron = UnlockedStageSepron;
		// The Epos flag is kept as a generic entry rather than a GlobalData field, and Load reads
		// it back from the same key.
		DataManager.SetGenericData("UnlockedStageEpos", UnlockedStageEpos);

		oGlobalData.NanookStarted = NanookStarted;
		oGlobalData.SepronStarted = SepronStarted;
		oGlobalData.EposStarted = EposStarted;

		oGlobalData.Potions = Potions;

		oGlobalData.AduroAttempts = AduroAttempts;
		oGlobalData.AduroNoWins = AduroNoWins;

		oGlobalData.HasCoinsDoubler = HasCoinsDoubler;
		oGlobalData.HasCoinsProtection = HasCoinsProtection;
		oGlobalData.HasCartographer = HasCartographer;
		oGlobalData.HasCollector = HasCollector;

		// Gold is written only when AddGold or RemoveGold marked it changed. The flag starts true,
		// so the first save always writes it. The value is clamped to 0..MAX_VAL and stored as
		// plain decimal digits under KEY_01.
		if (m_bGoldChanged)
		{
			int iClamp = Mathf.Clamp(Crypto01.GetValue(), 0, MAX_VAL);
			string strGoldEncrypted = iClamp.ToString();

			DataManager.SetGenericData(KEY_01, strGoldEncrypted);
			m_bGoldChanged = false;
		}
		if (m_bGemsChanged)
		{
			int iClamp = Mathf.Clamp(Crypto02.GetValue(), 0, MAX_VAL);
			string strGemsEncrypted = iClamp.ToString();

			DataManager.SetGenericData(KEY_02, strGemsEncrypted);
			m_bGemsChanged = false;
		}
	}

	/// <summary>
	/// Fills every static from the database records and generic entries. It must run before any
	/// currency access, because it creates Crypto01 and Crypto02.
	/// </summary>
	public static void Load()
	{
		// Player Stats
		PlayerData oPlayerData = WorldGame.Instance.BeastQuestDB.GetPlayerData();
		PlayerLevel = oPlayerData.PlayerLevel;
		PlayerExp = oPlayerData.PlayerExp;
		PlayerExpNext = oPlayerData.PlayerExpNext;

		ArmorLevel = oPlayerData.ArmorLevel;
		SwordLevel = oPlayerData.SwordLevel;
		ShieldLevel = oPlayerData.ShieldLevel;
		CurrentHP = oPlayerData.CurrentHP;
		CurrentShieldEnergy = oPlayerData.CurrentShieldEnergy;
		TempCollectedTreasures = oPlayerData.TempCollectedTreasures;
		
		// Last Gate
		LastGateName = oPlayerData.LastGateName;
		Debug.LogWarning("LastGateName LOAD ...:> " + LastGateName);

		// Global Data
		GlobalData oGlobalData = WorldGame.Instance.BeastQuestDB.GetGlobalData();
		
		// Unlocked Stages
		UnlockedStageNanook = oGlobalData.UnlockedStageNanook;
		UnlockedStageSepron = oGlobalData.UnlockedStageSepron;
		// bool.Parse throws if the stored text is not "True" or "False" in some letter case.
		UnlockedStageEpos   = bool.Parse(DataManager.GetGenericData("UnlockedStageEpos", false));
		
		NanookStarted = oGlobalData.NanookStarted;
		SepronStarted = oGlobalData.SepronStarted;
		EposStarted = oGlobalData.EposStarted;

		Potions = oGlobalData.Potions;
		
		AduroAttempts = oGlobalData.AduroAttempts;
		AduroNoWins = oGlobalData.AduroNoWins;

		HasCoinsDoubler = oGlobalData.HasCoinsDoubler;
		HasCoinsProtection = oGlobalData.HasCoinsProtection;
		HasCartographer = oGlobalData.HasCartographer;
		HasCollector = oGlobalData.HasCollector;
		
		// Set before the currency objects exist, so code that checks Loaded from inside this
		// method would still find Crypto01 null.
		Loaded = true;

		string strGoldEncryptedFromSave = string.Empty;
		// The clamped GlobalData amount is passed as the fallback for the generic gold entry. The
		// record field is then set to -1, so after Load the generic entry is the source for gold.
		oGlobalData.Gold = Mathf.Clamp(oGlobalData.Gold, 0, MAX_VAL);
		strGoldEncryptedFromSave = DataManager.GetGenericData(KEY_01, oGlobalData.Gold.ToString());
		oGlobalData.Gold = -1;
		Crypto01 = new AntiCheatInt(strGoldEncryptedFromSave);

		string strGemsEncryptedFromSave = string.Empty;
		oGlobalData.Gems = Mathf.Clamp(oGlobalData.Gems, 0, MAX_VAL);
		strGemsEncryptedFromSave = DataManager.GetGenericData(KEY_02, oGlobalData.Gems.ToString());
		oGlobalData.Gems = -1;
		Crypto02 = new AntiCheatInt(strGemsEncryptedFromSave);

		// Per-world counters are read for the current world only; int.Parse throws on non-numeric
		// stored text.
		CurrentWorldGemsFounded = int.Parse(DataManager.GetGenericData(gemsFoundedId + WorldGame.Instance.CurrentWorld.ToString(),0));
		CurrentWorldGemsSpent = int.Parse(DataManager.GetGenericData(gemsSpentId + WorldGame.Instance.CurrentWorld.ToString(),0));
	}

	/// <summary>
	/// Upper bound for gold and gems. Every add, remove, save and load clamps to 0..99999.
	/// </summary>
	public static readonly int MAX_VAL = 99999;

	#region GameData logic functions

	/// <summary>
	/// Example: coinsValue 15 with a config value of 0.5 gives a multiplier of 1.5 and a result of
	/// CeilToInt(22.5) = 23. The config is fetched again only while the cached multiplier is zero
	/// or less.
	/// </summary>
	public static int ApplyCoinsMultiplier(int coinsValue)
	{
		if (!HasCoinsDoubler) return coinsValue;
		if (doublerMultiplier <= 0f)
		{
			doublerMultiplier = 1f + BeastQuestDataLoader.Instance.GetConfigValue("Coins_Doubler_Perc");
		}
		int result = Mathf.CeilToInt((float)coinsValue * doublerMultiplier);
		Debug.Log("original " + coinsValue + "new " + result);
		return result;
	}

	public static bool CheckCanWinBigMold()
	{
		float time = TimeManager.Instance.MasterSource.TotalTime;
		// A new random threshold between 60 and 180 time units is drawn on every call, so the wait
		// between wins varies. The first call always succeeds because lastBigMoldWinTime starts at
		// -1. Only a successful check moves the timestamp.
		bool canWin = time - lastBigMoldWinTime > UnityEngine.Random.Range(60f, 180f) || lastBigMoldWinTime < 0f;
		if (canWin)
		{
			lastBigMoldWinTime = time;
		}
		return canWin;
	}

	/// <summary>
	/// Each Activate method sets its flag and saves global data at once, so the reward persists
	/// without waiting for another save.
	/// </summary>
	public static void ActivateCoinsDoubler()
	{
		HasCoinsDoubler = true;
		DataManager.SaveGlobalData();
	}

	public static void ActivateCoinsProtection()
	{
		HasCoinsProtection = true;
		DataManager.SaveGlobalData();
	}

	public static void ActivateCartographer()
	{
		HasCartographer = true;
		DataManager.SaveGlobalData();
		MasterCartographerIcon.RefreshMasterCartographerIcons();
	}

	public static void ActivateCollector()
	{
		HasCollector = true;
		DataManager.SaveGlobalData();
	}

	public static int GetLevelMax()
	{
		if (levelCap <= 0)
		{
			levelCap = (int)BeastQuestDataLoader.Instance.GetConfigValue("LevelCap");
		}
		return levelCap;
	}

	public static int GetCompletedEquipPercent(WorldGame.WorldType eType)
	{
		// Builds a name with an upper-case first letter and lower-case rest, for example "ABC"
		// becomes "Abc", to look up that world's PlayerData.
		string wordlName = eType.ToString().ToLower();
		string first = wordlName[0].ToString().ToUpper();
		string remains = wordlName.Substring(1, wordlName.Length - 1);
		wordlName = first + remains;
		Debug.LogWarning("GetCompletedEquipPercent of world " + wordlName);
		PlayerData playerData = WorldGame.Instance.BeastQuestDB.GetPlayerDataOfWorld(wordlName);
		// The three equipment levels are summed and compared with 51.
		int levelMaxAvailable = 51;
		int result = playerData.ArmorLevel + playerData.SwordLevel + playerData.ShieldLevel;

		// A sum of 3 or less reports 0%. Otherwise the percentage rounds up; for example 10+10+10
		// = 30 gives ceil(30/51*100) = ceil(58.8) = 59.
		if (result <= 3) return 0;

		return Mathf.CeilToInt((float)result / levelMaxAvailable * 100f);
	}

	public static bool HasHitLevelCap()
	{
		if (levelCap <= 0)
		{
			levelCap = (int)BeastQuestDataLoader.Instance.GetConfigValue("LevelCap");
		}
		// True when the level is at or above the cap. If the config returns 0 or less, the cap is
		// fetched again on each call and any level of 0 or more counts as capped.
		return PlayerLevel >= levelCap;
	}

	/// <summary>
	/// Runs after every upgrade, so once all three levels reach 8, each further upgrade adds
	/// another step.
	/// </summary>
	public static void CheckSwordShieldArmorLevelAchievement()
	{
		if (ArmorLevel >= 8 && SwordLevel >= 8 && ShieldLevel >= 8)
		{
			AchievementsManager.Instance.AddStep("SwordShieldArmorLevel8", 1);
		}
	}
	
	/// <summary>
	/// Each upgrade raises one level by one with no upper bound, saves player data and then
	/// rechecks the combined achievement.
	/// </summary>
	public static void UpgradeAmor()
	{
		AchievementsManager.Instance.AddStep("ArmorMax", 1);
		ArmorLevel++;
		
		// Save
		DataManager.SavePlayerData();
		
		CheckSwordShieldArmorLevelAchievement();
	}
	
	public static void UpgradeSword()
	{
		SwordLevel++;
		AchievementsManager.Instance.AddStep("SwordMax", 1);
		
		// Save
		DataManager.SavePlayerData();
		
		CheckSwordShieldArmorLevelAchievement();
	}
	
	public static void UpgradeShield()
	{
		ShieldLevel++;
		AchievementsManager.Instance.AddStep("ShieldMaster", 1);
		
		// Save
		DataManager.SavePlayerData();
		
		CheckSwordShieldArmorLevelAchievement();
	}
	
	/// <summary>
	/// Raises the level by exactly one per call, even if the experience covers several thresholds.
	/// </summary>
	public static void LevelUp()
	{
		PlayerLevel++;
		if (PlayerLevel == 12)
		{
			AchievementsManager.Instance.AddStep("ReachLv12", 1);
		}
		
		// Surplus experience carries over. For example, 130 XP with a 100 XP threshold leaves 30.
		PlayerExp -= PlayerExpNext;
		
		if (levelCap <= 0)
		{
			levelCap = (int)BeastQuestDataLoader.Instance.GetConfigValue("LevelCap");
		}

		// At the cap, leftover experience is cleared, and AddExp then stops adding more.
		if (PlayerLevel >= levelCap)
		{
			PlayerExp = 0;
		}
		
		// The next threshold comes from a config key built from the next level; at level 4 the key
		// is "XPNeedToLevelUp5".
		PlayerExpNext = (int)BeastQuestDataLoader.Instance.GetConfigValue("XPNeedToLevelUp" + (PlayerLevel + 1 ));
		
		// The popup runs as a coroutine hosted by GameManager, because this static class cannot
		// start coroutines itself.
		GameManager.Instance.StartCoroutine(TryToLevelUp());

		WorldGame.Instance.HUD.CheckForEquipmentReminder();
	}
	
	/// <summary>
	/// Delays the level-up effects until fishing, the reward popup and the bow are no longer
	/// active, and an artifact menu found at this point has gone away.
	/// </summary>
	private static IEnumerator TryToLevelUp()
	{
		if(WorldGame.Instance.CurrentFishingSpot != null)
		{
			while(WorldGame.Instance.CurrentFishingSpot.Enabled)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		yield return new WaitForEndOfFrame();

		while(WorldGame.Instance.RewardPopup.gameObject.activeSelf) 
		{
			yield return new WaitForEndOfFrame();
		}

		while (Elenna.BowEnabled)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();
		
		// The menu is searched for only once; the loop below ends when Unity's null comparison
		// reports the found object destroyed.
		UIArtifactCollectedMenu pMenu = GameObject.FindObjectOfType<UIArtifactCollectedMenu>();
		
		yield return new WaitForEndOfFrame();
		while(pMenu != null) 
		{
			yield return new WaitForEndOfFrame();
		}

		// SendMessage calls every OnLevelUp method on the player's components.
		WorldGame.Instance.Player.SendMessage("OnLevelUp");

		UILevelUpPopup.ShowAnim = true;
		UILevelUpPopup.CanShowPausePopup = false;
		UIRoot.Instance.OpenPopup("LevelUpPopup");
	}

	/// <summary>
	/// Returns the input unchanged.
	/// </summary>
	public static int CalculateExp(int iValue)
	{
		int iFinalValue = iValue;
		
		return iFinalValue;
	}
	
	/// <summary>
	/// Adds experience unless Elenna is controlled by the player, the amount is zero or negative,
	/// or the cap is reached. A level-up resets the bar to the new threshold, and player data is
	/// saved at the end.
	/// </summary>
	public static void AddExp(int iExpValue)
	{
		if(WorldGame.Instance.ElennaNPC != null && WorldGame.Instance.ElennaNPC.IsControlledByPlayer()) return;

		if(iExpValue <= 0) return;
		
		int iFinalExpVal = iExpValue;

		if (HasHitLevelCap())
		{
			return;
		}

		PlayerExp += iFinalExpVal;

		if(PlayerExp >= PlayerExpNext)
		{
			LevelUp();
			WorldGame.Instance.HUD.TopStatusBar.ExpBar.Init(0, PlayerExpNext);
		}
		
		// Only the first active HUD in this chain is refreshed; the floating "+XP" text appears
		// only when the main HUD is active.
		if(WorldGame.Instance.HUD.gameObject.activeSelf) 
		{
			EffectsManager.Instance.AddExperienceText(WorldGame.Instance.PlayerTransform.position, "+" + iFinalExpVal + " " + LocalizationsManager.GetLocaleString("xp_short"));
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
		}
		else if(WorldGame.Instance.MagicChestHUD.gameObject.activeSelf) 
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
		else if(WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf) 
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
		
		DataManager.SavePlayerData();
	}
	
	/// <summary>
	/// Dirty flags for the currencies. Each Add or Remove sets its flag to whether the stored value
	/// actually changed, and SaveGlobalDataInternal clears it after writing.
	/// </summary>
	private static bool m_bGoldChanged = true;
	private static bool m_bGemsChanged = true;
	public static AntiCheatInt Crypto01 = null;
	public static AntiCheatInt Crypto02 = null;

	private static readonly string KEY_01 = "sfgjudf7623g279y2484";
	private static readonly string KEY_02 = "ofibnc69454n5cmntm28";

	/// <summary>
	/// Stores an int as fifteen parts whose sum is the value shifted away from zero by 100; only
	/// Retrieve turns the parts back into the number.
	/// </summary>
	public class AntiCheatInt
	{
		private int[] m_aParts;
		
		public AntiCheatInt(int iValue)
		{
			Compose(iValue);
		}
		
		/// <summary>
		/// Parses decimal text such as the saved digits; int.Parse throws on anything else.
		/// </summary>
		public AntiCheatInt(string strEncrypted)
		{
			Compose(int.Parse(strEncrypted));
		}
		
		public int GetValue()
		{
			return Retrieve();
		}

		/// <summary>
		/// Both operators return a plain int, not a new AntiCheatInt; the temporary object only
		/// rebuilds the same sum or difference.
		/// </summary>
		public static int operator + (AntiCheatInt iValue1, AntiCheatInt iValue2)
		{
			int iTempValue = iValue1.Retrieve() + iValue2.Retrieve();
			AntiCheatInt oRet = new AntiCheatInt(iTempValue);
			return oRet.Retrieve();
		}

		public static int operator - (AntiCheatInt iValue1, AntiCheatInt iValue2)
		{
			int iTempValue = iValue1.Retrieve() - iValue2.Retrieve();
			AntiCheatInt oRet = new AntiCheatInt(iTempValue);
			return oRet.Retrieve();
		}
		
		/// <summary>
		/// Splits value+100, or value-100 for negatives, into parts. Example: 50 gives 150, stored
		/// as 50, 50, zeros and a last part of 50. With 51 the parts are 50, 50, 50 and a last part
		/// of 1. For negative values every part but the last is zero, so -10 puts -110 in the last
		/// part.
		/// </summary>
		private void Compose(int iValue)
		{
			m_aParts = new int[15];

			// Zero is kept as all zero parts and is the only value whose parts sum to 0; Retrieve
			// checks for that case.
			if(iValue == 0)
			{
				for(int i = 0; i < m_aParts.Length; i++)
				{
					m_aParts[i] = 0;
				}
				return;
			}
			
			int iTotal = iValue > 0 ? 100 : -100;
			int iExtra = iValue + iTotal;
			
			int curr = 0;
			int iStep = iValue + iTotal;
			
			for(int i = 0; i < m_aParts.Length; i++)
			{
				int iX = iExtra / 3;
				
				iStep -= iX;
				// Once the running remainder drops to zero or below, later parts get nothing, so
				// for a positive value only the first three parts and the last can be nonzero.
				if(iStep <= 0) iX = 0;
				curr += iX;
				
				m_aParts[i] = iX;
			}
			// The last part takes whatever the earlier parts did not cover, which makes the parts
			// sum to the shifted value.
			m_aParts[m_aParts.Length - 1] = iExtra - curr;
		}

		private int Retrieve()
		{
			int iValue = 0;

			for(int i = 0; i < m_aParts.Length; i++)
			{
				iValue += m_aParts[i];
			}
			
			// A zero sum means the value zero; any other sum has the 100 offset removed toward
			// zero.
			if(iValue == 0) return 0;
			
			int iTotal = iValue > 0 ? 100 : -100;
			
			iValue -= iTotal;
			
			return iValue;
		}
	}
	#endregion
	
	#region Potions
	public static void AddPotions(int iValue)
	{
		// No bounds apply here or in RemovePotions; removing more potions than the player has
		// leaves a negative count.
		Potions += iValue;
		
		// Only the first active HUD gets the refresh and collect effect; global data is saved
		// whichever HUD shows.
		if(WorldGame.Instance.HUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
			WorldGame.Instance.HUD.TopStatusBar.Potions.PlayCollectFX();
		}
		else if(WorldGame.Instance.MagicChestHUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.MagicChestHUD.TopStatusBar.Potions.PlayCollectFX();
		}
		else if(WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.Potions.PlayCollectFX();
		}
		
		DataManager.SaveGlobalData();

		GameAudioManager.Instance.PlaySound("Interface/potion_collect", false);

		if(WorldGame.Instance.WorldMap.gameObject.activeSelf) WorldGame.Instance.WorldMap.RefreshMap();
	}
	
	public static void RemovePotions(int iValue)
	{
		Potions -= iValue;
		
		if(WorldGame.Instance.HUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
		}
		else if(WorldGame.Instance.MagicChestHUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
		}
		else if(WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
		}
		
		DataManager.SaveGlobalData();

		if(WorldGame.Instance.WorldMap.gameObject.activeSelf) WorldGame.Instance.WorldMap.RefreshMap();
	}
	#endregion
	
	#region Gold
	public static void AddGold(int iValue, bool bCountForAchievement = true, bool bCountForQuest = true)
	{
		// GoldHelp counts the raw requested amount, even when clamping changes less.
		GoldHelp += iValue;

		// A copy of the old value is kept to detect whether clamping left the total unchanged, for
		// example 99,990 + 50 stores 99,999 and a change, while adding at 99,999 stores no change.
		AntiCheatInt iTemp = new AntiCheatInt(Crypto01.GetValue());
		Crypto01 = new AntiCheatInt(Mathf.Clamp(Crypto01.GetValue() + iValue, 0, MAX_VAL));
		m_bGoldChanged = iTemp.GetValue() != Crypto01.GetValue();

		// Achievements
		if(bCountForAchievement && iValue > 0)
		{
			AchievementsManager.Instance.AddStep("CollectGold", iValue);

			if(WorldGame.Instance.ElennaNPC != null && WorldGame.Instance.ElennaNPC.IsControlledByPlayer())
				AchievementsManager.Instance.AddStep("CollectGoldWithElenna", iValue);
		}
		
		// Feedback goes to the first active HUD and, except for BattleHUD, only for positive
		// amounts.
		if(WorldGame.Instance.HUD.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.HUD.TopStatusBar.ShowGoldFeedback(iValue);
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
			WorldGame.Instance.HUD.TopStatusBar.FxAddGold.Play();
			WorldGame.Instance.HUD.CheckForEquipmentReminder();
		}
		else if(WorldGame.Instance.MagicChestHUD.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.MagicChestHUD.TopStatusBar.ShowGoldFeedback(iValue);
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.MagicChestHUD.TopStatusBar.FxAddGold.Play();
		}
		else if(WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.ShowGoldFeedback(iValue);
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.FxAddGold.Play();
		}
		else if(WorldGame.Instance.BowHUD != null && WorldGame.Instance.BowHUD.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.BowHUD.TopStatusBar.ShowGoldFeedback(iValue);
			WorldGame.Instance.BowHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.BowHUD.TopStatusBar.FxAddGold.Play();
		}
		else if(WorldGame.Instance.WorldMap.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.WorldMap.RefreshMap();
			WorldGame.Instance.WorldMap.FxAddGold.Play();
		}
		else if(WorldGame.Instance.BattleHUD.gameObject.activeSelf)
		{
			WorldGame.Instance.BattleHUD.UpdateGold();
			WorldGame.Instance.BattleHUD.FxAddGold.Play();
		}   
		
		
		// Quests are notified with the raw amount, including zero or negative values.
		if(bCountForQuest) QuestManager.Instance.Notify("CollectGold", iValue, false);

		DataManager.SaveGlobalData();

		if(WorldGame.Instance.WorldMap.gameObject.activeSelf) WorldGame.Instance.WorldMap.RefreshMap();
	}

	#endregion
	



	#region Gems
	/// <summary>
	/// Found-gems counting uses the raw amount, before clamping to MAX_VAL.
	/// </summary>
	public static void AddGems(int iValue, bool bCountForAchievement = true)
	{
		if(bCountForAchievement && iValue > 0)CurrentWorldGemsFounded += iValue;
		
		AntiCheatInt iTemp = new AntiCheatInt(Crypto02.GetValue());
		Crypto02 = new AntiCheatInt(Mathf.Clamp(Crypto02.GetValue() + iValue, 0, MAX_VAL));
		m_bGemsChanged = iTemp.GetValue() != Crypto02.GetValue();

		// Achievements
		if(bCountForAchievement && iValue > 0) AchievementsManager.Instance.AddStep("CollectGems", iValue);
		
		if(WorldGame.Instance.HUD.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
			WorldGame.Instance.HUD.TopStatusBar.FxAddGems.Play();
		}
		else if(WorldGame.Instance.MagicChestHUD.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.MagicChestHUD.TopStatusBar.FxAddGems.Play();
		}
		else if(WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.FxAddGems.Play();
		}
		else if(WorldGame.Instance.BowHUD != null && WorldGame.Instance.BowHUD.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.BowHUD.TopStatusBar.RefreshData();
			WorldGame.Instance.BowHUD.TopStatusBar.FxAddGems.Play();
		}
		else if(WorldGame.Instance.WorldMap.gameObject.activeSelf && iValue > 0) 
		{
			WorldGame.Instance.WorldMap.RefreshMap();
			WorldGame.Instance.WorldMap.FxAddGems.Play();
		}
		else if(WorldGame.Instance.BattleHUD.gameObject.activeSelf && iValue > 0)
		{
			WorldGame.Instance.BattleHUD.GetComponentInChildren<UIPotions>().UpdatePotions();
			WorldGame.Instance.BattleHUD.UpdateGems();
			WorldGame.Instance.BattleHUD.FxAddGems.Play();
		}            

		DataManager.SaveGlobalData();

		if(WorldGame.Instance.WorldMap.gameObject.activeSelf) WorldGame.Instance.WorldMap.RefreshMap();
	}
	#endregion
	
	public static void RemoveGold(int iValue)
	{
		// Read before removal so the loss animation plays only if the player had gold to lose.
		bool bHasGold = Gold > 0;

		AntiCheatInt iTemp = new AntiCheatInt(Crypto01.GetValue());
		Crypto01 = new AntiCheatInt(Mathf.Clamp(Crypto01.GetValue() - iValue, 0, MAX_VAL));
		m_bGoldChanged = iTemp.GetValue() != Crypto01.GetValue();
		
		if(WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
			WorldGame.Instance.HUD.CheckForEquipmentReminder();
			if (iValue > 0 && bHasGold)
			{
				WorldGame.Instance.HUD.TopStatusBar.ShowGoldLoss(iValue, false);
			}
		}
		else if(WorldGame.Instance.MagicChestHUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
		}
		else if(WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
		}else{
			WorldGame.Instance.WorldMap.RefreshMap();
		}
		
		// BattleHUD is updated on its own, outside the chain above.
		if(WorldGame.Instance.BattleHUD != null && WorldGame.Instance.BattleHUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.BattleHUD.UpdateGold();
		}    
		
		DataManager.SaveGlobalData();

		if(WorldGame.Instance.WorldMap.gameObject.activeSelf) WorldGame.Instance.WorldMap.RefreshMap();
	}
	
	public static void RemoveGems(int iValue,bool updateGemsSpentCounter =true)
	{
		// The spent counter grows by the requested amount, even when the balance had less than
		// that.
		if(iValue > 0 && updateGemsSpentCounter) CurrentWorldGemsSpent += iValue;

		AntiCheatInt iTemp = new AntiCheatInt(Crypto02.GetValue());
		Crypto02 = new AntiCheatInt(Mathf.Clamp(Crypto02.GetValue() - iValue, 0, MAX_VAL));
		m_bGemsChanged = iTemp.GetValue() != Crypto02.GetValue();
		
		if(WorldGame.Instance.HUD.gameObject.activeSelf)  
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
		}
		else if(WorldGame.Instance.MagicChestHUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.MagicChestHUD.TopStatusBar.RefreshData();
		}
		else if(WorldGame.Instance.ArtifactChestHUD.gameObject.activeSelf) 
		{
			WorldGame.Instance.ArtifactChestHUD.TopStatusBar.RefreshData();
		}
		else{
			WorldGame.Instance.WorldMap.RefreshMap();
		}
		
		if(WorldGame.Instance.BattleHUD.gameObject.activeSelf)  
		{
			WorldGame.Instance.BattleHUD.UpdateGems();
		}
		
		DataManager.SaveGlobalData();

		if(WorldGame.Instance.WorldMap.gameObject.activeSelf) WorldGame.Instance.WorldMap.RefreshMap();
	}
}
