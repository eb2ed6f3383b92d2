// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of scripts; messages by name, coroutines, Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal Messages m_msgs;
		internal Action m_update, m_lateUpdate, m_fixedUpdate;
		internal bool m_awoken;			// Awake called
		internal bool m_live;			// OnEnable called and not disabled since: enabled on an active object
		internal bool m_started;
		internal bool m_startQueued;

		internal override void OnEnabledChanged()
		{
			if (m_enabled)
			{
				World.Enable(this);
			}
			else
			{
				World.Disable(this);
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result;
			if (!Messaging.Call(this, methodName, value, value != null, out result) || !(result is IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Coroutines.Start(this, (IEnumerator)result, methodName);
		}

		public void StopCoroutine(string methodName) { Coroutines.Stop(this, co => co.m_name == methodName); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, co => co.m_root == routine); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, co => co == routine); }
		public void StopAllCoroutines() { Coroutines.Stop(this, co => true); }

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Invokes.Cancel(this, null); }
		public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
		public bool IsInvoking() { return Invokes.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Invokes.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
