using System;
using System.Collections.Generic;
using UnityEngine;

// Runs each call once at the end of the frame in which it was asked, however many times it was asked
// (e.g. the saves: many changes in a frame, one save). WorldGame adds it to its object.
public class DelayedCallsManager : MonoBehaviour
{
	private static DelayedCallsManager m_instance;
	private List<Action> m_calls = new List<Action>();

	private void Awake()
	{
		m_instance = this;
	}

	// Without a manager (no world loaded) the call runs at once.
	public static void Call(Action pCall)
	{
		if (m_instance == null)
		{
			pCall();
			return;
		}
		if (!m_instance.m_calls.Contains(pCall))
		{
			m_instance.m_calls.Add(pCall);
		}
	}

	private void LateUpdate()
	{
		Action[] calls = m_calls.ToArray();
		m_calls.Clear();
		for (int i = 0; i < calls.Length; i++)
		{
			calls[i]();
		}
	}

	private void OnDestroy()
	{
		LateUpdate();
		if (m_instance == this)
		{
			m_instance = null;
		}
	}
}
