/*
 * Sets particle and distance-effect offsets after the base Start. On collection it heals the
 * player, adds a plant achievement step and grants experience from a base of 2 or 3.
 */
using UnityEngine;

public class CrystalWeed : Collectable {
	
	void Start () {
		
		base.Start();

        particlesRotation = new Vector3(-90f, 0, 0);
        particlesPosition = new Vector3(0, -0.496f, 0);
		
		//position offset
        distanceEffectPosition = new Vector3(-0.01200788f, -0.3219281f, -0.0290409f); 
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
	}

	void OnCollect()
	{
		int healMinValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Arctic_Herb_Heal_Min");
		int healMaxValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Arctic_Herb_Heal_Max");
		// DontRequireReceiver keeps SendMessage from logging an error when the character has no
		// OnHeal receiver.
		WorldGame.Instance.Player.Character.SendMessage("OnHeal", Random.Range(healMinValue, healMaxValue + 1), SendMessageOptions.DontRequireReceiver);

		int nGainedExp = GameData.CalculateExp(Random.Range(2, 4));
		
		AchievementsManager.Instance.AddStep("CollectEposPlants", 1);
		
		GameData.AddExp(nGainedExp);
	}
}
