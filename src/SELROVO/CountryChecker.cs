/*
 * Decides once, in Start, whether the system region's two-letter code matches any entry of
 * targetCountries, ignoring case, and hands that answer to callbacks: those registered before
 * Start wait in a queue, later ones run at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SELROVO.Geo
{
	// Tells whether the player's country (the system's region, two-letter ISO code) is one of targetCountries,
	// to the actions that wait for it.
	public class CountryChecker : MonoBehaviour
	{
		public static CountryChecker instance = null;
		public static bool exist = false;

		public string[] targetCountries = new string[0];

		private bool m_bChecked = false;
		private bool m_bIncluded = false;
		private List<Action<bool>> m_pActions = new List<Action<bool>>();

		private void Awake()
		{
			instance = this;
			exist = true;
			DontDestroyOnLoad(gameObject);
		}

		private void Start()
		{
			string strCountry = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			m_bIncluded = Array.Exists(targetCountries, c => string.Equals(c, strCountry, StringComparison.OrdinalIgnoreCase));
			m_bChecked = true;
			// The queue is copied and cleared before the callbacks run, so a callback that
			// registers another during the loop is called at once instead of changing the list
			// being read.
			Action<bool>[] pActions = m_pActions.ToArray();
			m_pActions.Clear();
			for (int i = 0; i < pActions.Length; i++)
			{
				pActions[i](m_bIncluded);
			}
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
				exist = false;
			}
		}

		public void AddActionToBeCalledWhenCountryIsIncludedOrNotIsChecked(Action<bool> pAction)
		{
			if (m_bChecked)
			{
				pAction(m_bIncluded);
			}
			else
			{
				m_pActions.Add(pAction);
			}
		}
	}
}
