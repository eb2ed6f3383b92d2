/*
 * Wraps the Tapdaq SDK as a singleton that outlives scene loads: Awake subscribes to the SDK's
 * config-loaded and ad-available callbacks before calling AdManager.Init, and OnDestroy
 * unsubscribes. Actions registered before the config arrives are queued and run once on arrival;
 * later ones run immediately. Ad-available events go to adIsAvailable listeners, and interstitial
 * loads and shows pass straight to AdManager by tag.
 */
using System;
using System.Collections.Generic;
using Tapdaq;
using UnityEngine;

// The game's access to Tapdaq (ad mediation): starts the SDK, runs the actions waiting for its config, loads and shows interstitials.
public class TapdaqManager : MonoBehaviour
{
	public static TapdaqManager instance = null;
	public static bool exist = false;

	public event Action<TDAdEvent> adIsAvailable;

	private bool m_bConfigLoaded = false;
	private List<Action> m_pConfigLoadedActions = new List<Action>();

	private void Awake()
	{
		instance = this;
		exist = true;
		DontDestroyOnLoad(gameObject);
		// Subscribing before Init means a callback raised by Init itself is still caught.
		TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
		TDCallbacks.AdAvailable += OnAdAvailable;
		AdManager.Init();
	}

	private void OnDestroy()
	{
		TDCallbacks.TapdaqConfigLoaded -= OnTapdaqConfigLoaded;
		TDCallbacks.AdAvailable -= OnAdAvailable;
		if (instance == this)
		{
			instance = null;
			exist = false;
		}
	}

	public void AddActionToBeCalledWhenTapdaqConfigIsLoaded(Action pAction)
	{
		if (m_bConfigLoaded)
		{
			pAction();
		}
		else
		{
			m_pConfigLoadedActions.Add(pAction);
		}
	}

	private void OnTapdaqConfigLoaded()
	{
		m_bConfigLoaded = true;
		Action[] pActions = m_pConfigLoadedActions.ToArray();
		m_pConfigLoadedActions.Clear();
		for (int i = 0; i < pActions.Length; i++)
		{
			pActions[i]();
		}
	}

	private void OnAdAvailable(TDAdEvent e)
	{
		if (adIsAvailable != null)
		{
			adIsAvailable(e);
		}
	}

	public void LoadInterstitial(string strTag)
	{
		AdManager.LoadInterstitial(strTag);
	}

	public void ShowInterstitial(string strTag)
	{
		AdManager.ShowInterstitial(strTag);
	}
}
