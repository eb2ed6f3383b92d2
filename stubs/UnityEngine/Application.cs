// Stand-in for UnityEngine.Application (Unity engine): data folder, level loading by name, URLs opened and quitting recorded for the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static readonly List<string> s_openedUrls = new List<string>();
		internal static bool s_quitted;

		// The folder named by the environment variable BEASTQUEST_DATA, else BeastQuest under the system's temp folder.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("BEASTQUEST_DATA");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Path.GetTempPath(), "BeastQuest");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string loadedLevelName { get { return Scenes.Current; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(string name) { Scenes.Load(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Scenes.LoadAsync(levelName); }

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
			s_openedUrls.Add(url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			if (!s_quitted)
			{
				s_quitted = true;
				Messaging.SendToAll("OnApplicationQuit", null, false);
			}
		}
	}
}
