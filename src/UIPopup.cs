using UnityEngine;

// Popup of the in-house UI framework: a child of the UIRoot object, named by the popup name that UIManager.PushPopup takes.
// Popups stack over the active page; showing one sends "OnShow" (with the popup) to its object.
public class UIPopup : MonoBehaviour
{
	public virtual void Show()
	{
		gameObject.SetActive(true);
		gameObject.SendMessage("OnShow", this, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}
