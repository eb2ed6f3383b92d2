using System;
using System.Collections.Generic;

// One achievement ("CollectGold"...) and its tiers, in order; each tier's progress is an AchievementData row.
public class Achievement
{
	public string Name;
	public WorldGame.WorldType World;
	public List<AchievementData> Steps = new List<AchievementData>();

	public Achievement(string strName, WorldGame.WorldType eWorld, AchievementData[] aSteps)
	{
		Name = strName;
		World = eWorld;
		Steps.AddRange(aSteps);
		for (int i = 0; i < aSteps.Length; i++)
		{
			aSteps[i].RelatedAchi = this;
		}
	}

	// The tier in progress: the first not completed one, null when all are.
	public AchievementData CurrentTier
	{
		get
		{
			for (int i = 0; i < Steps.Count; i++)
			{
				if (!Steps[i].IsCompleted)
				{
					return Steps[i];
				}
			}
			return null;
		}
	}
}
