/*
 * Shows a lost-connection screen and restarts loading on the first click or touch. Start localizes
 * the three texts, hides the object named ShowStuff and stops the world loader's coroutines and
 * bundles. Update then waits for input, stops the loader again and loads the loading scene with
 * Nanook queued.
 */
using UnityEngine;

public class LoadingScreenErrorObject : MonoBehaviour
{
	public static int GetBehaviourID()
	{
		return 387849755;
	}

	private void Start()
	{
		this.ErrorText.text = LocalizationsManager.GetLocaleString("connection_lost");
		this.ErrorInfoText.text = LocalizationsManager.GetLocaleString("connection_lost_info");
		this.TapToContinueText.text = LocalizationsManager.GetLocaleString("tap_to_continue");
		if (GameObject.Find("ShowStuff") != null)
		{
			GameObject.Find("ShowStuff").SetActive(false);
		}
		WorldLoader worldLoader = Manager<WorldLoader>.Get();
		worldLoader.StopAllCoroutines();
		worldLoader.ClearBundles();
	}

	private void Update()
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
		{
			WorldLoader worldLoader = Manager<WorldLoader>.Get();
			worldLoader.StopAllCoroutines();
			base.gameObject.SetActive(false);
			UIStartPage.ChangedScene = false;
			LoadingScreen.LevelToLoad = "Nanook";
			Application.LoadLevel("loading");
			if (this.TapToContinueText != null)
			{
				this.TapToContinueText.text = LocalizationsManager.GetLocaleString("please_wait");
			}
			// Disabling the component stops Update from acting on later clicks or touches.
			base.enabled = false;
		}
	}

	public TextMesh ErrorText;

	public TextMesh ErrorInfoText;

	public TextMesh TapToContinueText;
}
