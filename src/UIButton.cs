using UnityEngine;

// Button of the in-house UI framework. Its screen area is the rectangle of screenSize pixels centred on screenPosition
// (Input.mousePosition space); UIManager presses it when the mouse goes down over it and releases it when the mouse goes up.
public class UIButton : MonoBehaviour
{
	// The same states go by several names: one value each.
	public enum StateType
	{
		/// <summary>
		/// The aliases share values, so a check against Disabled also matches DISABLED and
		/// STATE_DISABLED.
		/// </summary>
		Idle = 0,
		Normal = 0,
		NORMAL = 0,
		Up = 0,
		STATE_INACTIVE = 0,
		Pressed = 1,
		Disabled = 2,
		DISABLED = 2,
		STATE_DISABLED = 2
	}

	public StateType State = StateType.Idle;
	// Of two buttons of the same area under a point, the higher layer is in front (see UIManager.GetFirstButtonUnder).
	public int inputLayer;
	public Vector2 screenPosition;
	public Vector2 screenSize = new Vector2(100f, 60f);
	public Signal onPressedEvent = new Signal();
	public Signal onReleaseEvent = new Signal();

	public bool Contains(Vector3 kScreenPoint)
	{
		// The edges are inclusive: a 100-wide button at x 200 takes x from 150 to 250.
		return Mathf.Abs(kScreenPoint.x - screenPosition.x) <= screenSize.x * 0.5f && Mathf.Abs(kScreenPoint.y - screenPosition.y) <= screenSize.y * 0.5f;
	}

	public bool CanReact()
	{
		// A disabled component, an inactive object or the Disabled state blocks a press.
		return enabled && gameObject.activeInHierarchy && State != StateType.Disabled;
	}

	public void Press()
	{
		if (!CanReact())
		{
			return;
		}
		State = StateType.Pressed;
		onPressedEvent.Send(this);
	}

	// Ends a press; the release targets hear it only when the mouse went up over the button.
	public void Release(bool bInside)
	{
		// A release with no press before it, or a second release, is ignored.
		if (State != StateType.Pressed)
		{
			return;
		}
		State = StateType.Idle;
		if (bInside)
		{
			onReleaseEvent.Send(this);
		}
	}

	private void RemoveAllTargets()
	{
		onPressedEvent.RemoveAllTargets();
		onReleaseEvent.RemoveAllTargets();
	}

	private void OnDisable()
	{
		// A button disabled while pressed goes back to Idle, and its release event is never sent.
		if (State == StateType.Pressed)
		{
			State = StateType.Idle;
		}
	}
}
