/*
 * On collection, heals the player by a random amount between the two config values, maximum
 * included, and grants experience from a base of 10 to 12.
 */
using UnityEngine;

public class BlueMushroom : Collectable {
	
	void Start () 
	{
		base.Start();
	}

	void OnCollect()
	{
		int healMinValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Blue_Mushroom_Heal_Min");
		int healMaxValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Blue_Mushroom_Heal_Max");
		WorldGame.Instance.Player.Character.SendMessage("OnHeal", Random.Range(healMinValue, healMaxValue + 1));

		int nGainedExp = GameData.CalculateExp(Random.Range(10, 13));
		GameData.AddExp(nGainedExp);
	}
}
