using UnityEngine;

// Group of buttons of which one is the active one (e.g. the store's section tabs): releasing a group button, or
// SetActiveButton, makes it the active one and sends onChangeEvent (with the button).
public class UIToggleButton : MonoBehaviour
{
	public UIButton[] Buttons = new UIButton[0];
	public Signal onChangeEvent = new Signal();
	public UIButton ActiveButton;

	private void Awake()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].onReleaseEvent.AddTarget(gameObject, "SetActiveButton");
		}
	}

	public void SetActiveButton(UIButton pButton)
	{
		ActiveButton = pButton;
		onChangeEvent.Send(pButton);
	}
}
