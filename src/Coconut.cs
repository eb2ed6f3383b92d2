/*
 * Sets its particle and distance-effect offsets after the base Start. On collection it adds a
 * TapCoconuts achievement step, heals the player and grants experience.
 */
using UnityEngine;

public class Coconut : Collectable {
		
	void Start () {
		
		base.Start();
		
		particlesRotation = new Vector3(-90f, 0, 0);
		
		//position offset
        distanceEffectPosition = new Vector3(0f, -0.02484497f, 0f);
		
     	//rotation 
     	distanceEffectRotation = new Vector3(0f, 0f, 0f);
	}
	
	void OnCollect()
	{
		AchievementsManager.Instance.AddStep("TapCoconuts", 1);

		int healMinValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Coconut_Heal_Min");
		int healMaxValue = (int)BeastQuestDataLoader.Instance.GetConfigValue("Coconut_Heal_Max");
		// The +1 makes the configured maximum reachable, since integer Random.Range excludes its
		// upper bound. Experience uses a base of 3 or 4.
		WorldGame.Instance.Player.Character.SendMessage("OnHeal", Random.Range(healMinValue, healMaxValue + 1));

		int nGainedExp = GameData.CalculateExp(Random.Range(3, 5));
		GameData.AddExp(nGainedExp);
	}
}
