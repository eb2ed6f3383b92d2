using UnityEngine;

// Page of the in-house UI framework: a child of the UIRoot object, named by the page name that UIManager.GoToPage takes.
// One page is active at a time; showing it sends "OnShow" (with the page) to its object.
public class UIPage : MonoBehaviour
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
