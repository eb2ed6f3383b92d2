using System;

// Save row of one quest step's progress (table QuestStepData), mirroring QuestStep's progress fields.
public class QuestStepData
{
	[SimpleSQL.PrimaryKey]
	public string StepID { get; set; }

	public bool IsCompleted { get; set; }
	public int CurrentKills { get; set; }
	public int ItemsCollected { get; set; }
	public int InteractedCount { get; set; }
	public int FishesCatched { get; set; }
	public int RandomValue { get; set; }
	public bool IsNew { get; set; }

	// Reads the step's saved progress, making its row (a new step) when there is none.
	public void Load(string strStepID, QuestStep kStep)
	{
		StepID = strStepID;
		IsNew = true;
		RandomValue = kStep.RandomValue;

		QuestStepData kSaved = WorldGame.Instance.BeastQuestDB.InsertOnce<QuestStepData>("StepID", strStepID, this);
		if (kSaved != this)
		{
			IsCompleted = kSaved.IsCompleted;
			CurrentKills = kSaved.CurrentKills;
			ItemsCollected = kSaved.ItemsCollected;
			InteractedCount = kSaved.InteractedCount;
			FishesCatched = kSaved.FishesCatched;
			RandomValue = kSaved.RandomValue;
			IsNew = kSaved.IsNew;
		}
		kStep.RandomValue = RandomValue;
	}

	public void Save()
	{
		WorldGame.Instance.BeastQuestDB.SaveQuestStepData(this);
	}
}
