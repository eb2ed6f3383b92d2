using System;
using UnityEngine;

namespace BeastQuest.Example
{
	// The host's part: registers the scenes built in code, runs the frames and delivers the input.
	public static class Program
	{
		public static int Main(string[] args)
		{
			Host.RegisterScene("loading", () => new GameObject("Loading").AddComponent<LoadingScreen>());
			Host.LoadScene("loading");
			Host.RunFrames(3);
			foreach (string line in Host.LogLines)
			{
				Console.WriteLine(line);
			}
			return 0;
		}
	}
}
