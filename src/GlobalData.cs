using System;

// Save row shared by all worlds (table GlobalData, one row): what GameData.SaveGlobalDataInternal copies in.
public class GlobalData
{
	[SimpleSQL.PrimaryKey]
	public int ID { get; set; }

	public bool UnlockedStageNanook { get; set; }
	public bool UnlockedStageSepron { get; set; }

	public bool NanookStarted { get; set; }
	public bool SepronStarted { get; set; }
	public bool EposStarted { get; set; }

	public int Potions { get; set; }

	public int AduroAttempts { get; set; }
	public int AduroNoWins { get; set; }

	public bool HasCoinsDoubler { get; set; }
	public bool HasCoinsProtection { get; set; }
	public bool HasCartographer { get; set; }
	public bool HasCollector { get; set; }

	// Starting wallet: read once, then kept (enciphered) in the generic data.
	public int Gold { get; set; }
	public int Gems { get; set; }
}
