using System.Collections.Generic;
using UnityEngine;

// Event target list of the in-house UI framework (UIButton.onPressedEvent/onReleaseEvent, OnTapSignal.OnTap):
// each target is an object and the name of the message that Send delivers to it.
[System.Serializable]
public class Signal
{
	[System.Serializable]
	private class Target
	{
		public GameObject go;
		public string method;
	}

	[SerializeField]
	private List<Target> m_targets = new List<Target>();

	// A target already in the list with the same message is not added twice.
	public void AddTarget(GameObject target, string methodName)
	{
		if (m_targets.Exists(x => x.go == target && x.method == methodName))
		{
			return;
		}
		Target t = new Target();
		t.go = target;
		t.method = methodName;
		m_targets.Add(t);
	}

	public void RemoveAllTargets()
	{
		m_targets.Clear();
	}

	// Sends each target's message (with arg, e.g. the button, when given); targets added or removed meanwhile wait for the next Send;
	// a hidden target (e.g. Tom while Elenna is played) gets nothing.
	public void Send(object arg)
	{
		Target[] targets = m_targets.ToArray();
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i].go == null || !targets[i].go.activeInHierarchy)
			{
				continue;
			}
			if (arg != null)
			{
				targets[i].go.SendMessage(targets[i].method, arg);
			}
			else
			{
				targets[i].go.SendMessage(targets[i].method);
			}
		}
	}
}
