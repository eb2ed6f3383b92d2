/*
 * Holds one step of an achievement: its reward, target step count and the progress flags stored in
 * the local database under ID. Descriptions swap '$' for TotalSteps, and Save hands a database
 * write to DelayedCallsManager, either for this step alone or for every step of RelatedAchi.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementData
{
	[SimpleSQL.PrimaryKeyAttribute]
	public String ID { get; set; }
	public Item.ItemID RewardType;
	public int RewardAmount;

	public int TotalSteps;
	public Achievement RelatedAchi = null;

	// Achieved stats (saved on local DB).
	public bool CanCollect { get; set; }
	public bool IsCompleted { get; set; }
	public int CurrentStep { get; set; }
	public int CarryOver { get; set; }

	// Debug
	public string DebugName;
	public string DebugDescription;

	public AchievementData( String strID, String strName, String strDescription,
							Item.ItemID eRewardType, int iRewardAmount, int iTotalSteps = 0 )

	{
		ID				= strID;
		DebugName		= "(dbg) " + strName;
		// Example: "Complete $ Quests" with 10 steps gives "(dbg) Complete 10 Quests";
		// strDescription must not be null.
		DebugDescription        = "(dbg) " + strDescription.Replace("$", iTotalSteps.ToString());
		TotalSteps		= iTotalSteps;

		RewardType		= eRewardType;
		RewardAmount	= iRewardAmount;

		CanCollect		= false;
		IsCompleted		= false;
		CurrentStep		= 0;
		CarryOver		= 0;
	}


	/// <summary>
	/// Leaves every field at its default: TotalSteps 0, reward amount 0, RelatedAchi null.
	/// </summary>
	public AchievementData()
    {
    }

	public String GetLocalizedDescription()
	{
		String strLocalizedDescription = LocalizationsManager.GetLocaleString( "achievement_desc_" + ID );
		strLocalizedDescription = strLocalizedDescription.Replace("$", TotalSteps.ToString());
		return strLocalizedDescription;
	}


	public void Save()
	{
		// With more than one step, every sibling is written; an unlinked or single-step
		// achievement writes only itself.
		if( RelatedAchi != null && RelatedAchi.Steps.Count > 1 )
		{
			// Save all the ones that share the same achievement function.
			DelayedCallsManager.Call( SaveRelated );
		}
		else
		{
			// Just save this instance.
			DelayedCallsManager.Call( SaveSelf );
		}
	}

	void SaveRelated()
	{
		// Checked again because RelatedAchi is public and can change between Save and this call.
		if( RelatedAchi == null )
		{
			Debug.LogWarning("SaveRelated , Related achi not found!");
			return;
		}

		List<AchievementData> kSteps = RelatedAchi.Steps;
		int iCount = kSteps.Count;
		for( int i = 0; i < iCount; ++i )
		{
			if( kSteps[i] == null )
			{
				Debug.LogWarning("SaveRelated , Related achi STEP not found!");
				continue;
			}

			WorldGame.Instance.BeastQuestDB.SaveAchievementData(kSteps[i]);
		}
	}

	void SaveSelf()
	{
		WorldGame.Instance.BeastQuestDB.SaveAchievementData(this);
	}
}
