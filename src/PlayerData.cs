using System;

// Save row of one world (table PlayerData, one row per world): the player's progress that GameData.SavePlayerDataInternal copies in.
public class PlayerData
{
	[SimpleSQL.PrimaryKey]
	public string World { get; set; }

	public int PlayerLevel { get; set; }
	public int PlayerExp { get; set; }
	public int PlayerExpNext { get; set; }

	public int ArmorLevel { get; set; }
	public int SwordLevel { get; set; }
	public int ShieldLevel { get; set; }

	public int CurrentHP { get; set; }
	public int CurrentShieldEnergy { get; set; }

	public int TempCollectedTreasures { get; set; }

	public string LastGateName { get; set; }
}
