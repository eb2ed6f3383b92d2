using UnityEngine;

public class UIGameCompletedPopup : MonoBehaviour
{
	public UITextField tfTitle;
	public UITextField tfOk;
	public UITextField tfDescription;

	public static int GetBehaviourID()
	{
		return 1648671653;
	}

	private void OnEnable()
	{
	}

	private void Signal_OnBtOkRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		// Closes this popup through UIRoot, passing this GameObject's own name as the identifier,
		// after the click sound starts.
		UIRoot.Instance.ClosePopup(base.name);
	}
}
