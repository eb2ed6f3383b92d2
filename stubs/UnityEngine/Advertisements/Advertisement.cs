// Stand-in for UnityEngine.Advertisements.Advertisement (Unity Ads SDK): every placement is ready, and a shown ad reports Finished at once.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null)
			{
				showOptions.resultCallback(ShowResult.Finished);
			}
		}

		public static PlacementState GetPlacementState(string placementId)
		{
			return PlacementState.Ready;
		}
	}
}
