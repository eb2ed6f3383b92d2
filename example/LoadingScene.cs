using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// Scene "loading": LoadingScreen loads LoadingScreen.LevelToLoad through WorldLoader; "ShowStuff" holds what shows
	// while loading (the progress text); the error object (inactive) shows when a download fails.
	public static class LoadingScene
	{
		public const string Name = "loading";

		public static void Build()
		{
			DataScene.Ensure();
			GameObject root = Obj("LoadingScreen", null);
			GameObject showStuff = Obj("ShowStuff", root.transform);
			LoadingScreen screen = root.AddComponent<LoadingScreen>();
			screen.ProgressText = Add<TextMesh>("ProgressText", showStuff.transform);

			GameObject error = Obj("ErrorObject", root.transform);
			error.SetActive(false);
			LoadingScreenErrorObject errorObject = error.AddComponent<LoadingScreenErrorObject>();
			errorObject.ErrorText = Add<TextMesh>("ErrorText", error.transform);
			errorObject.ErrorInfoText = Add<TextMesh>("ErrorInfoText", error.transform);
			errorObject.TapToContinueText = Add<TextMesh>("TapToContinueText", error.transform);
			screen.ErrorObject = error;
		}
	}
}
