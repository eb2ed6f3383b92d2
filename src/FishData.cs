using UnityEngine;

// A catchable fish (on the fish prefabs of FishingSpot's junk, normal and rare pools); FishPounds is set when caught.
public class FishData : MonoBehaviour
{
	public enum FishTypes
	{
		AnyFish,
		Junk,
		Normal,
		Rare
	}

	public FishTypes FishType;
	[HideInInspector]
	public float FishPounds;

	public const float MIN_POUNDS = 1.5f;
	public const float MAX_POUNDS = 26f;

	// The prefab's scale grown with the weight (60% at the lightest, 140% at the heaviest).
	public Vector3 GetFishSize()
	{
		return transform.localScale * Mathf.Lerp(0.6f, 1.4f, (FishPounds - MIN_POUNDS) / (MAX_POUNDS - MIN_POUNDS));
	}

	public static string GetLocaleString(FishTypes eType)
	{
		return LocalizationsManager.GetLocaleString("fish_" + eType.ToString());
	}
}
