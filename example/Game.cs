using UnityEngine;

namespace BeastQuest.Example
{
	// The program's run, shared with the tests: the scenes registered, the title loaded, the play from the title.
	public static class Game
	{
		public static void RegisterScenes()
		{
			Host.RegisterScene(LoadingScene.Name, LoadingScene.Build);
			WorldScene.Register();
		}

		// The first scene is the title, which is the start page of the last world played (Nanook on the first play).
		public static string FirstScene()
		{
			return PlayerPrefs.GetString("LastStagePlayed", "Nanook");
		}

		public static void LoadTitle()
		{
			Host.LoadScene(FirstScene());
			Host.Step();
		}

		// The world is up: its scene loaded through the loading scene, the start page's Start done, no cutscene playing, the HUD shown.
		public static bool WorldReady(string level)
		{
			return Application.loadedLevelName == level && WorldGame.Instance != null && !UIStartPage.ChangedScene
				&& !CutscenesManager.Instance.InCutscene() && UIManager.Instance.ActivePageName == "WorldHUD"
				&& WorldGame.Instance.HUD.gameObject.activeInHierarchy;
		}

		// From the title: Play, then the world's button on the world map; runs frames until the world is ready (at most maxFrames).
		public static bool PlayFromTitle(string level, int maxFrames)
		{
			Host.Tap(WorldScene.PlayButtonPos);
			for (int i = 0; i < maxFrames && (UIStartPage.IsFading || UIManager.Instance.ActivePageName != "WorldMapPage"); i++)
			{
				Host.Step();
			}
			if (UIManager.Instance.ActivePageName != "WorldMapPage")
			{
				return false;
			}
			Host.Tap(WorldScene.WorldButtonPos[System.Array.IndexOf(WorldScene.Levels, level)]);
			bool loading = false;
			for (int i = 0; i < maxFrames; i++)
			{
				if (Application.loadedLevelName == LoadingScene.Name)
				{
					System.Threading.Thread.Sleep(5);	// a bundle's download runs in real time: give it some
				}
				Host.Step();
				loading |= Application.loadedLevelName == LoadingScene.Name;
				if (loading && WorldReady(level))
				{
					return true;
				}
			}
			return false;
		}
	}
}
