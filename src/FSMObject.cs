using System;
using System.Collections.Generic;

namespace DALTETEC.Core
{
	// State machine kept by value in its owner's field (WorldPlayer, Critter): each state has enter, exec and exit
	// callbacks, called with target and timeSource's total time. Setting State exits the current state and enters the
	// new one (the same state again too); Update runs the current state's exec.
	public struct FSMObject<TOwner, TState>
	{
		private class StateCallbacks
		{
			public Action<TOwner, float> enter;
			public Action<TOwner, float> exec;
			public Action<TOwner, float> exit;
		}

		public TimeSource timeSource;
		public TOwner target;

		private Dictionary<TState, StateCallbacks> m_states;
		private TState m_eState;
		private bool m_bHasState;

		public TState State
		{
			get { return m_eState; }
			set
			{
				float fTime = Now();
				StateCallbacks pState;
				if (m_bHasState && m_states != null && m_states.TryGetValue(m_eState, out pState))
				{
					pState.exit(target, fTime);
				}
				m_eState = value;
				m_bHasState = true;
				if (m_states != null && m_states.TryGetValue(m_eState, out pState))
				{
					pState.enter(target, fTime);
				}
			}
		}

		public void AddState(TState eState, Action<TOwner, float> enter, Action<TOwner, float> exec, Action<TOwner, float> exit)
		{
			if (m_states == null)
			{
				m_states = new Dictionary<TState, StateCallbacks>();
			}
			StateCallbacks pState = new StateCallbacks();
			pState.enter = enter;
			pState.exec = exec;
			pState.exit = exit;
			m_states[eState] = pState;
		}

		public void Update()
		{
			StateCallbacks pState;
			if (m_bHasState && m_states != null && m_states.TryGetValue(m_eState, out pState))
			{
				pState.exec(target, Now());
			}
		}

		private float Now()
		{
			return timeSource != null ? timeSource.TotalTime : 0f;
		}
	}
}
