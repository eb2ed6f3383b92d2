using System;
using System.Collections.Generic;
using UnityEngine;

// The in-game achievements of every world (Achievements_<World>.Create): AddStep counts progress on the current world's
// achievement, completes its tiers (notice on the HUD, reward to collect in the achievements menu) and saves them as AchievementData rows.
public class AchievementsManager : Manager<AchievementsManager>
{
	public static AchievementsManager Instance { get { return Manager<AchievementsManager>.Get(); } }

	private Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>> m_kWorldsAchies = new Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>>();
	private bool m_bLoaded = false;

	private new void Awake()
	{
		base.Awake();
		Achievements_Nanook.Create(ref m_kWorldsAchies);
		Achievements_Sepron.Create(ref m_kWorldsAchies);
		Achievements_Epos.Create(ref m_kWorldsAchies);
		Achievements_Arcta.Create(ref m_kWorldsAchies);
		Achievements_Ferno.Create(ref m_kWorldsAchies);
		Achievements_Tagus.Create(ref m_kWorldsAchies);
	}

	private void Start()
	{
		LoadAchievements();
	}

	public void AddAchievement(string strName, WorldGame.WorldType eWorld, AchievementData[] aSteps)
	{
		if (!m_kWorldsAchies.ContainsKey(eWorld))
		{
			m_kWorldsAchies[eWorld] = new Dictionary<string, Achievement>();
		}
		m_kWorldsAchies[eWorld][strName] = new Achievement(strName, eWorld, aSteps);
	}

	// Reads every tier's saved progress (rows made for tiers never saved).
	public void LoadAchievements()
	{
		m_bLoaded = true;
		foreach (Dictionary<string, Achievement> kAchies in m_kWorldsAchies.Values)
		{
			foreach (Achievement kAchi in kAchies.Values)
			{
				foreach (AchievementData kData in kAchi.Steps)
				{
					kData.CanCollect = false;
					kData.IsCompleted = false;
					kData.CurrentStep = 0;
					kData.CarryOver = 0;
					AchievementData kSaved = WorldGame.Instance.BeastQuestDB.InsertOnce<AchievementData>("ID", kData.ID, kData);
					if (kSaved != kData)
					{
						kData.CanCollect = kSaved.CanCollect;
						kData.IsCompleted = kSaved.IsCompleted;
						kData.CurrentStep = kSaved.CurrentStep;
						kData.CarryOver = kSaved.CarryOver;
					}
				}
			}
		}
	}

	// The current world's achievements, in their order.
	public List<Achievement> GetWorldAchievements()
	{
		Dictionary<string, Achievement> kAchies;
		if (WorldGame.Instance == null || !m_kWorldsAchies.TryGetValue(WorldGame.Instance.CurrentWorld, out kAchies))
		{
			return new List<Achievement>();
		}
		return new List<Achievement>(kAchies.Values);
	}

	// Progress counts over the tiers: a completed tier hands its count on to the next one.
	public void AddStep(string strName, int iAmount)
	{
		Dictionary<string, Achievement> kAchies;
		Achievement kAchi;
		if (WorldGame.Instance == null || !m_kWorldsAchies.TryGetValue(WorldGame.Instance.CurrentWorld, out kAchies) || !kAchies.TryGetValue(strName, out kAchi))
		{
			return;
		}
		if (!m_bLoaded)
		{
			LoadAchievements();
		}
		AchievementData kData = kAchi.CurrentTier;
		if (kData == null || iAmount <= 0)
		{
			return;
		}
		kData.CurrentStep += iAmount;
		while (kData != null && kData.CurrentStep >= kData.TotalSteps)
		{
			int iCount = kData.CurrentStep;
			kData.CurrentStep = kData.TotalSteps;
			kData.IsCompleted = true;
			kData.CanCollect = true;
			if (WorldGame.Instance.GenericHUD != null)
			{
				WorldGame.Instance.GenericHUD.ShowAchievementNotice(kData);
			}
			kData = kAchi.CurrentTier;
			if (kData != null)
			{
				kData.CarryOver = iCount;
				kData.CurrentStep = iCount;
			}
		}
		kAchi.Steps[0].Save();
	}

	// Pays a completed tier's reward (from the achievements menu).
	public void CollectReward(AchievementData kData)
	{
		if (!kData.CanCollect)
		{
			return;
		}
		kData.CanCollect = false;
		if (kData.RewardType == Item.ItemID.Gold)
		{
			GameData.AddGold(kData.RewardAmount, false, false);
		}
		else if (kData.RewardType == Item.ItemID.Gem)
		{
			GameData.AddGems(kData.RewardAmount, false);
		}
		else if (kData.RewardType == Item.ItemID.Potion)
		{
			GameData.AddPotions(kData.RewardAmount);
		}
		kData.Save();
	}
}
