/*
 * Shows a cross-promotion interstitial button once two asynchronous results are in: the country
 * check reports a targeted country, and the ad service reports an interstitial ready for the
 * configured placement tag. Each callback stores its result in a flag and re-runs one shared gate,
 * so the results may arrive in either order. The interstitial is requested only after the ad
 * service's config-loaded callback fires. Pressing the button logs an analytics event, plays a
 * click sound and shows the ad.
 */
using SELROVO.Geo;
using Tapdaq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

namespace SELROVO
{
	public class CrossPromotionManager: MonoBehaviour
	{
		private bool countryIsIncludedOrNotIsChecked;
		private bool isCountryIsIncludedInTargetCountries;

		public string placementTagForInterstitial = string.Empty;
		private bool isAdAvailable;

		public GameObject showInterstitialButton;

		#region Awake/Start/OnEnable/OnDisable
		private void Awake()
		{
			countryIsIncludedOrNotIsChecked = false;
			isCountryIsIncludedInTargetCountries = false;
			isAdAvailable = false;
		}

		private void Start()
		{
			if (CountryChecker.exist)
			{
				CountryChecker.instance.AddActionToBeCalledWhenCountryIsIncludedOrNotIsChecked(OnCountryIsIncludedOrNotIsChecked);
			}
			if (TapdaqManager.exist)
			{
				TapdaqManager.instance.AddActionToBeCalledWhenTapdaqConfigIsLoaded(OnTapdaqConfigLoaded);
			}
		}
		#endregion

		#region Methods Called Via AddActionToBeCalled...
		private void OnCountryIsIncludedOrNotIsChecked(bool isCountryIsIncludedInTargetCountriesInCountryChecker)
		{
			countryIsIncludedOrNotIsChecked = true;
			isCountryIsIncludedInTargetCountries = isCountryIsIncludedInTargetCountriesInCountryChecker;
			CheckCanShowInterstitialButtonorNot();
		}
		#endregion

		#region Manage Tapdaq Calls
		private void OnTapdaqConfigLoaded()
		{
			if (TapdaqManager.exist)
			{
				// Subscribed before the load request so that an availability event raised by this
				// load reaches the handler.
				TapdaqManager.instance.adIsAvailable += OnAdAvailable;
				TapdaqManager.instance.LoadInterstitial(placementTagForInterstitial);
			}
		}

		private void OnAdAvailable(TDAdEvent e)
		{
			// The event carries every ad type and tag, so only an interstitial for this
			// component's own placement tag counts.
			if (e.adType == "INTERSTITIAL" && e.tag == placementTagForInterstitial)
			{
				isAdAvailable = true;
				CheckCanShowInterstitialButtonorNot();
			}
		}
		#endregion

		#region Methods for UI Buttons
		private void CheckCanShowInterstitialButtonorNot()
		{
			// The button is only ever switched on here and never hidden again, so it stays visible
			// once every flag holds.
			if (countryIsIncludedOrNotIsChecked && isCountryIsIncludedInTargetCountries && isAdAvailable && showInterstitialButton != null)
			{
				showInterstitialButton.SetActive(true);
			}
		}

		public void ShowInterstitial()
		{
			if (TapdaqManager.exist)
			{
				TapdaqManager.instance.ShowInterstitial(placementTagForInterstitial);
			}
		}
		#endregion

		#region Methods For Clicks
		private void OnPressed(UIButton pButton)
		{
            AnalyticsEvent.Custom("SELROVO - Cross Promotion Button Pressed");

            GameAudioManager.Instance.PlaySound("Interface/click", false);

            ShowInterstitial();
        }
		#endregion
	}
}
