using UnityEngine;

// Rate-it prompt: while its prompt is up, the pause popup must not open over it.
public class BeastQuest_RateItManager : MonoBehaviour
{
	public static bool CanShowPausePopup = true;
}
