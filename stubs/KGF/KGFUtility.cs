// Stand-in for KGFUtility (Kolmich Game Framework core, Unity Asset Store): the helper src calls.
using UnityEngine;

public static class KGFUtility
{
	public static void SetLayerRecursively(GameObject theGameObject, int theLayer)
	{
		theGameObject.layer = theLayer;
		foreach (Transform pChild in theGameObject.transform)
		{
			SetLayerRecursively(pChild.gameObject, theLayer);
		}
	}
}
