using System.Collections.Generic;
using UnityEngine;

// The game's manager on the object tagged "GameManagers": the player object, the shipped database, the battle under
// way, the master cartographer icons; other objects run their coroutines on it (it lives as long as the level).
public class GameManager : Manager<GameManager>
{
	public static GameManager Instance { get { return Manager<GameManager>.Get(); } }

	public GameObject playerGO;
	public TextAsset dbFile;
	public GameObject currentBattleGO;
	public GameObject currentMonsterSpawnerGO;
	public List<MasterCartographerIcon> MasterCartIcons = new List<MasterCartographerIcon>();

	public void QuitGame()
	{
		Application.Quit();
	}

	// The world's last battle won and its final reward page tapped: the game is saved and the world starts again from its
	// title page.
	public void StageCompleted()
	{
		DataManager.SaveGlobalData();
		DataManager.SavePlayerData();
		Application.LoadLevel(Application.loadedLevelName);
	}
}
