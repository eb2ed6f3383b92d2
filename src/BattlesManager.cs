using UnityEngine;

// Keeps the monster spawner whose battle is under way (MonsterSpawner tells it when a battle starts and ends).
public class BattlesManager : Manager<BattlesManager>
{
	public static BattlesManager Instance { get { return Manager<BattlesManager>.Get(); } }

	public GameObject CurrentSpawner;

	public void OnBattleStarted(GameObject pSpawner)
	{
		CurrentSpawner = pSpawner;
	}

	public void OnBattleFinished()
	{
		CurrentSpawner = null;
	}
}
