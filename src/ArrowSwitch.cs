using UnityEngine;

// A switch worked by an arrow: its ArrowTarget sends OnHit, and the switch fires SwitchEvent once.
public class ArrowSwitch : MonoBehaviour
{
	public Signal SwitchEvent = new Signal();

	private bool m_bSwitched;

	void OnHit()
	{
		if (m_bSwitched)
		{
			return;
		}

		m_bSwitched = true;
		SwitchEvent.Send(null);
	}
}
