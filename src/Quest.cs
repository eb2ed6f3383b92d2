using System.Collections.Generic;
using UnityEngine;

// A quest: its steps are the QuestStep components on the same object, done in order; QuestManager starts it once
// QuestRequirements are completed (a daily quest: once all normal quests are done, while it is one of the current
// three). Steps leave Steps as their rewards are collected. Its own progress (completed, steps rewarded) is kept in
// the generic data under "<quest name>_Completed" and "<quest name>_StepsCompleted".
public class Quest : MonoBehaviour
{
	public bool IsDailyQuest;
	public bool IsNullable;
	public bool ElennaOnlyQuest;
	public bool SaveSingleSteps = true;
	public int SkipCost;
	public List<Quest> QuestRequirements = new List<Quest>();

	public bool OnStart;
	public GameObject OnQuestStartTarget;
	public string OnQuestStartFunction;

	[HideInInspector] public bool IsCompleted;
	[HideInInspector] public int StepsCompleted;
	[HideInInspector] public string DailySlot;
	[HideInInspector] public List<QuestStep> Steps = new List<QuestStep>();
	[HideInInspector] public List<QuestStep> StepsBackup = new List<QuestStep>();

	void Awake()
	{
		StepsBackup = new List<QuestStep>(GetComponents<QuestStep>());
		Steps = new List<QuestStep>(StepsBackup);
		for (int i = 0; i < StepsBackup.Count; ++i)
		{
			StepsBackup[i].GetQuest();
		}
		LoadQuestData();
	}

	void LoadQuestData()
	{
		if (!QuestManager.SaveAndLoad)
		{
			return;
		}

		IsCompleted = bool.Parse(DataManager.GetGenericData(GetQuestId() + "_Completed", false));
		StepsCompleted = int.Parse(DataManager.GetGenericData(GetQuestId() + "_StepsCompleted", 0));

		for (int i = 0; i < StepsBackup.Count; ++i)
		{
			StepsBackup[i].LoadStepData();

			if (IsCompleted || i < StepsCompleted)
			{
				StepsBackup[i].IsCompleted = true;
			}
		}

		Steps = IsCompleted ? new List<QuestStep>() : StepsBackup.GetRange(Mathf.Min(StepsCompleted, StepsBackup.Count), StepsBackup.Count - Mathf.Min(StepsCompleted, StepsBackup.Count));
	}

	public void SaveQuestData()
	{
		if (!QuestManager.SaveAndLoad)
		{
			return;
		}

		DataManager.SetGenericData(GetQuestId() + "_Completed", IsCompleted);
		DataManager.SetGenericData(GetQuestId() + "_StepsCompleted", StepsCompleted);
	}

	public string GetQuestId()
	{
		return gameObject.name;
	}

	public QuestStep GetCurrentStep()
	{
		return Steps.Count > 0 ? Steps[0] : null;
	}

	public QuestStep GetBackupStep()
	{
		return StepsBackup[0];
	}

	public bool IsChain()
	{
		return StepsBackup.Count > 1;
	}

	public bool IsAvailable()
	{
		if (IsCompleted)
		{
			return false;
		}

		if (IsDailyQuest)
		{
			return QuestManager.Instance.HasCompletedAllNormalQuests() && QuestManager.Instance.CurrentDailyQuests.Contains(this);
		}

		for (int i = 0; i < QuestRequirements.Count; ++i)
		{
			if (!QuestManager.Instance.HasCompleted(QuestRequirements[i]))
			{
				return false;
			}
		}

		return true;
	}

	public bool CanComplete()
	{
		return StepsCompleted >= StepsBackup.Count;
	}

	public void Complete()
	{
		IsCompleted = true;
		SaveQuestData();

		Debug.Log("[ ! ] completed quest " + name);

		if (!IsDailyQuest)
		{
			AchievementsManager.Instance.AddStep("CompleteQuests", 1);
		}

		if (IsDailyQuest && QuestManager.Instance.HasCompletedAllDailyQuests() && !QuestManager.Instance.HasCollectedDailyReward())
		{
			QuestManager.Instance.CompletedDailyQuests();
		}
	}

	public void RemoveStep(QuestStep pStep)
	{
		Steps.Remove(pStep);
		SaveQuestData();
	}

	public void CheckIfCompleted()
	{
		QuestStep pStep = GetCurrentStep();
		if (pStep != null)
		{
			pStep.CheckIfCompleted();
		}
	}

	// Takes the quest out of the story without its rewards (e.g. the prologue skipped).
	public void AnnulQuest()
	{
		for (int i = 0; i < StepsBackup.Count; ++i)
		{
			StepsBackup[i].IsCompleted = true;
			StepsBackup[i].Deactivate();
			StepsBackup[i].SaveStepData();
		}

		StepsCompleted = StepsBackup.Count;
		Steps.Clear();
		IsCompleted = true;
		SaveQuestData();
	}

	// Makes a (daily) quest playable again from its first step.
	public void ResetQuest()
	{
		IsCompleted = false;
		StepsCompleted = 0;
		Steps = new List<QuestStep>(StepsBackup);

		for (int i = 0; i < StepsBackup.Count; ++i)
		{
			StepsBackup[i].ResetStepData();
			StepsBackup[i].Deactivate();
		}

		SaveQuestData();
	}

	public void RandomizeCounts()
	{
		for (int i = 0; i < StepsBackup.Count; ++i)
		{
			StepsBackup[i].RandomizeCounts();
		}
	}
}
