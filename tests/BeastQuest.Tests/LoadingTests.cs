using UnityEngine;
using Xunit;

namespace BeastQuest.Tests
{
	public class LoadingTests
	{
		[Fact]
		public void LoadingScreenLoadsTheFirstWorldThroughWorldLoader()
		{
			Host.Reset();
			Host.RegisterScene("loading", () => new GameObject("Loading").AddComponent<LoadingScreen>());
			Host.RegisterScene("Nanook", () => new GameObject("NanookWorld"));
			GameObject loader = new GameObject("DataLoader");
			loader.AddComponent<WorldLoader>();
			Object.DontDestroyOnLoad(loader);
			LoadingScreen.LevelToLoad = "Nanook";
			Host.LoadScene("loading");
			Host.RunFrames(10);
			Assert.Equal("Nanook", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("NanookWorld"));
			Assert.Null(GameObject.Find("Loading"));
		}
	}
}
