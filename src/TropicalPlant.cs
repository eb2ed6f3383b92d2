/*
 * Sets particle and distance-effect offsets after the base Start. On collection it heals the
 * player within the inclusive configured range and grants experience from a base of 15 to 17.
 */
using UnityEngine;

public class TropicalPlant : Collectable {
	
	void Start () {
		
		base.Start();
		
		particlesRotation = new Vector3(-90f, 0, 0);
		
		//position offset
     	distanceEffectPosition = new Vector3(0f, 0.026f, 0f);
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
	}
	
	void OnCollect()
	{
		int healMinValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Tropical_Plant_Heal_Min");
		int healMaxValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Tropical_Plant_Heal_Max");
		WorldGame.Instance.Player.Character.SendMessage("OnHeal", Random.Range(healMinValue, healMaxValue + 1));

		int nGainedExp = GameData.CalculateExp(Random.Range(15, 18));
		GameData.AddExp(nGainedExp);
	}
}
