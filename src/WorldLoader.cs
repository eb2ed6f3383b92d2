/*
 * Loads scenes either directly or from downloaded asset bundles, and reports progress through a
 * callback. Awake builds the per-platform, per-version base address and a lowercase table of world
 * names that lines up index for index with the bundle cache. LoadLevel downloads or reuses a
 * world's bundle, loads the scene and then unloads the bundle. ClearBundles empties the cache and
 * resets two saved bundle versions.
 */
using System;
using System.Collections;
using UnityEngine;

public class WorldLoader : Manager<WorldLoader>
{
	private void Awake()
	{
		// If the base ends in a slash, the result is base + "android/" + version string + "/";
		// otherwise a slash is inserted first.
		this.currentURL = WorldLoader.url;
		if (!this.currentURL.EndsWith("/"))
		{
			this.currentURL += '/';
		}
		this.currentURL += "android/";
		this.currentURL = this.currentURL + PluginsUtils.GetVersionString() + "/";
		string[] names = Enum.GetNames(typeof(WorldGame.WorldType));
		this.names = new string[names.Length];
		this.bundles = new AssetBundle[names.Length];
		int i = 0;
		foreach (string strName in names)
		{
			// Names are lowercased so LoadLevel can match level names regardless of case.
			this.names[i++] = strName.ToLowerInvariant();
		}
	}

	public IEnumerator LoadLevel(string levelName, Action<float, bool, float> progress)
	{
		string levelNameLo = levelName.ToLowerInvariant();
		int levelIndex = Array.IndexOf<string>(this.names, levelNameLo);
		bool bundleDownload = false;
		// The callback receives scene load progress, whether a download is in progress, and
		// download progress.
		progress(0f, bundleDownload, 0f);
		// The first world type, at index 0, is loaded as a regular scene, and so is every level
		// when bundle loading is off.
		if (levelIndex == 0 || !WorldLoader.USE_BUNDLE_LOADING)
		{
			AsyncOperation levelLoadAsync = Application.LoadLevelAsync(levelName);
			while (!levelLoadAsync.isDone)
			{
				progress(levelLoadAsync.progress, bundleDownload, 1f);
				yield return null;
			}
			progress(1f, bundleDownload, 1f);
		}
		else
		{
			AssetBundle bundle = this.bundles[levelIndex];
			if (null == bundle)
			{
				// Bundle versions come from the data loader, so the coroutine waits one frame at a
				// time until it reports that its data is loaded.
				while (!BeastQuestDataLoader.DataLoaded)
				{
					yield return new WaitForEndOfFrame();
				}
				int bundleVersion = BeastQuestDataLoader.GetBundleVersion(this.names[levelIndex]);
				Debug.LogWarning("Loading bundle @ path ---> " + this.currentURL + levelName + ".unity3d - bundleVersion: " + bundleVersion);
				// LoadFromCacheOrDownload reuses the cached copy when its version matches
				// bundleVersion and downloads it otherwise.
				using (WWW dloadAsync = WWW.LoadFromCacheOrDownload(this.currentURL + levelName + ".unity3d", bundleVersion))
				{
					LoadingScreen.IsDownloadingAssets = true;
					WorldLoader.DownloadProgress = 0f;
					// Five frames pass before isDone is checked, so a bundle served from the cache
					// can finish without any download progress being reported.
					int fw = 0;
					while (fw < 5)
					{
						yield return null;
						fw++;
					}
					if (!dloadAsync.isDone)
					{
						bundleDownload = true;
						progress(0f, bundleDownload, 0f);
						WorldLoader.DownloadProgress = dloadAsync.progress;
						while (!dloadAsync.isDone)
						{
							WorldLoader.DownloadProgress = dloadAsync.progress;
							progress(0f, bundleDownload, dloadAsync.progress);
							yield return null;
						}
						LoadingScreen.IsDownloadingAssets = false;
						if (string.IsNullOrEmpty(dloadAsync.error))
						{
							WorldLoader.DownloadProgress = 1f;
							// The downloaded version is saved only on success, under
							// "DownloadedVer" plus the level name.
							PlayerPrefs.SetInt("DownloadedVer" + levelName, bundleVersion);
							PlayerPrefs.Save();
							progress(0f, bundleDownload, 1f);
						}
					}
					// The bundle is kept in the array so later calls for this level can skip the
					// download.
					bundle = (this.bundles[levelIndex] = dloadAsync.assetBundle);
				}
			}
			if (bundle != null)
			{
				UnityEngine.Object scene = bundle.mainAsset;
				AsyncOperation levelLoadAsync = Application.LoadLevelAsync(levelName);
				while (!levelLoadAsync.isDone)
				{
					progress(levelLoadAsync.progress, bundleDownload, 1f);
					yield return null;
				}
				Debug.Log("unloading bundle , loading complete");
				// Unload(false) frees the bundle's data but keeps the objects the scene has
				// already loaded.
				bundle.Unload(false);
				progress(1f, bundleDownload, 1f);
			}
			else if (GameObject.Find("ShowStuff") != null)
			{
				Debug.Log("some network error!");
				GameObject.Find("ShowStuff").SetActive(false);
				LoadingScreen.ShowError = true;
			}
		}
		yield break;
	}

	public void ClearBundles()
	{
		if (this.bundles == null)
		{
			return;
		}
		int iCount = this.bundles.Length;
		for (int i = 0; i < iCount; i++)
		{
			if (this.bundles[i] != null)
			{
				// Unload(true) also destroys every object that was loaded from the bundle.
				this.bundles[i].Unload(true);
				this.bundles[i] = null;
			}
		}
		Array.Clear(this.bundles, 0, iCount);
		// The saved versions of the Sepron and Epos bundles are reset to -1.
		PlayerPrefs.SetInt("DownloadedVerSepron", -1);
		PlayerPrefs.SetInt("DownloadedVerEpos", -1);
		PlayerPrefs.Save();
		UnityEngine.Debug.LogWarning("Cleared all the asset bundles");
	}

	public static readonly string url = Environment.GetEnvironmentVariable("BEASTQUEST_BUNDLE_URL") ?? "https://cdn.game-content.example/";

	public static readonly bool USE_BUNDLE_LOADING = true;

	private string currentURL = string.Empty;

	private string[] names;

	private AssetBundle[] bundles;

	/// <summary>
	/// Mirrors the download progress, from 0 to 1, for readers outside the callback.
	/// </summary>
	public static float DownloadProgress;
}
