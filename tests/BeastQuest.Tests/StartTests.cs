using System.IO;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

// The engine stand-in is static: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeastQuest.Tests
{
	public class StartTests
	{
		// A new game: no working database, no PlayerPrefs; the example's scenes registered.
		static void NewGame()
		{
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			Host.Reset();
			Game.RegisterScenes();
		}

		// S1: title → Play → world map → Nanook → loading scene → the world, loaded, the player at the gate, the HUD up.
		[Fact]
		public void PlayFromTheTitleLoadsNanookAtItsGateWithTheHUDAndOneGemGift()
		{
			NewGame();
			Game.LoadTitle();
			Assert.Equal("StartPage", UIManager.Instance.ActivePageName);

			Assert.True(Game.PlayFromTitle("Nanook", 900));

			Assert.Equal("Nanook", Application.loadedLevelName);
			Assert.True(GameData.Loaded);
			Assert.True(GameData.NanookStarted);
			Assert.Equal("TP_BaseCamp", GameData.LastGateName);
			Vector3 gate = GameObject.Find("TP_BaseCamp").transform.position;
			Vector3 player = WorldGame.Instance.Player.transform.position;
			Assert.Equal(gate.x, player.x, 2);
			Assert.Equal(gate.z, player.z, 2);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.True(WorldGame.Instance.HUD.gameObject.activeInHierarchy);
			Assert.False(WorldGame.Instance.StartPage.gameObject.activeSelf);
			// Given at the title's load, not again in the world.
			Assert.Equal((int)BeastQuestDataLoader.Instance.GetConfigValue("Mobile_Gems_Gift"), GameData.Gems);
			Assert.Equal("Nanook", PlayerPrefs.GetString("LastStagePlayed"));
		}
	}
}
