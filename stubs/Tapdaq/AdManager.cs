// Stand-in for Tapdaq.AdManager (Tapdaq Unity SDK, ad mediation): plain; the config loads at once, a loaded interstitial is available at once, showing one shows nothing.
namespace Tapdaq
{
	public static class AdManager
	{
		public static void Init()
		{
			TDCallbacks.RaiseTapdaqConfigLoaded();
		}

		public static void LoadInterstitial(string tag)
		{
			TDCallbacks.RaiseAdAvailable(new TDAdEvent { adType = "INTERSTITIAL", tag = tag });
		}

		public static void ShowInterstitial(string tag)
		{
		}
	}
}
