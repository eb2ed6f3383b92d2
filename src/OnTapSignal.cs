using UnityEngine;

// Makes a world object tappable: when the mouse goes down on it (the first collider under the pointer through the main
// camera belongs to it or to its children) and no UI button is there, OnTap is sent to its targets.
public class OnTapSignal : MonoBehaviour
{
	public Signal OnTap = new Signal();

	private void Update()
	{
		if (!Input.GetMouseButtonDown(0) || TimeManager.Instance.MasterSource.IsPaused || Camera.main == null)
		{
			return;
		}
		UIButton pButton = UIManager.Instance != null ? UIManager.Instance.GetFirstButtonUnder(Input.mousePosition) : null;
		if (pButton != null && pButton.State != UIButton.StateType.Disabled)
		{
			return;
		}
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform.IsChildOf(transform))
		{
			OnTap.Send(null);
		}
	}
}
