using System;
using UnityEngine;

namespace BeastQuest.Example
{
	// The host's part: registers the scenes built in code, loads the title, then plays with real input: Play on the start
	// page, the world's button on the world map, the loading scene, the world. Prints the game's log and the result.
	public static class Program
	{
		public static int Main(string[] args)
		{
			Game.RegisterScenes();
			Game.LoadTitle();
			string level = Game.FirstScene();
			// Sepron and Epos come as downloaded bundles: served from this machine while the program runs.
			BundleServer server = level != WorldScene.Levels[0] ? new BundleServer(WorldLoader.url) : null;
			bool ok = Game.PlayFromTitle(level, 900);
			if (server != null)
			{
				server.Dispose();
			}
			// The game's log went to the console as it ran; its errors again here.
			int errors = 0;
			foreach (string line in Host.LogLines)
			{
				if (line.StartsWith("Error: ") || line.StartsWith("Exception: "))
				{
					Console.WriteLine(line);
					errors++;
				}
			}
			Console.WriteLine("Log: " + Host.LogLines.Count + " lines, " + errors + " errors");
			WorldGame game = WorldGame.Instance;
			Vector3 pos = game != null ? game.Player.transform.position : Vector3.zero;
			Console.WriteLine("Result: " + (ok ? "OK" : "FAILED") + " — world " + Application.loadedLevelName + ", player at " + pos
				+ " (gate " + GameData.LastGateName + "), page " + (UIManager.Instance != null ? UIManager.Instance.ActivePageName : "-")
				+ ", gems " + (GameData.Loaded ? GameData.Gems : -1) + ", frames " + Time.frameCount);
			return ok ? 0 : 1;
		}
	}
}
