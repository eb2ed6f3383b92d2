/*
 * Starts WorldLoader's LoadLevel coroutine for LevelToLoad and writes each progress report as a
 * percentage. It shows the error object once another part of the game sets ShowError.
 */
using System.Collections;
using UnityEngine;

// The "loading" scene: loads LevelToLoad through WorldLoader, shows the progress, and the error object when the download fails.
public class LoadingScreen : MonoBehaviour
{
	public static string LevelToLoad = "Nanook";
	public static bool IsDownloadingAssets;
	public static bool ShowError;
	public TextMesh ProgressText;
	public GameObject ErrorObject;

	private void Start()
	{
		// The statics outlive the scene, so they are reset on each entry to clear an earlier
		// error.
		ShowError = false;
		IsDownloadingAssets = false;
		WorldLoader worldLoader = Manager<WorldLoader>.Get();
		worldLoader.StartCoroutine(worldLoader.LoadLevel(LevelToLoad, this.OnProgress));
	}

	private void OnProgress(float fLoad, bool bDownloading, float fDownload)
	{
		// The loader's coroutine runs on another object and may report after this screen is
		// destroyed.
		if (this == null || this.ProgressText == null)
		{
			return;
		}
		// Shows download progress while downloading, else load progress. For example, 0.456 shows
		// "46%".
		float fPercent = (!bDownloading) ? fLoad : fDownload;
		this.ProgressText.text = Mathf.RoundToInt(fPercent * 100f) + "%";
	}

	private void Update()
	{
		if (ShowError && this.ErrorObject != null && !this.ErrorObject.activeSelf)
		{
			this.ErrorObject.SetActive(true);
		}
	}
}
