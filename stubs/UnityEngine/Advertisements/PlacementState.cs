// Stand-in for UnityEngine.Advertisements.PlacementState (Unity Ads SDK): whether a placement can show an ad.
namespace UnityEngine.Advertisements
{
	public enum PlacementState
	{
		Ready,
		NotAvailable,
		Disabled,
		Waiting,
		NoFill
	}
}
