// Stand-in for UnityEngine.Animator (Unity engine): plays named states whose clip length, looping, events and exit state the scene declares; no bones are moved.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// A state the scene declared with AddClip (stand-in data).
		private class StateClip
		{
			public string name;
			public float length = 1f;
			public bool loop;
			public AnimationEvent[] events = new AnimationEvent[0];
			public string next;	// the state it moves to when it ends (its exit transition), if not looping
		}

		// A state being played: its clip and normalized time.
		private class PlayingState
		{
			public StateClip clip;
			public float normalizedTime;
			public bool fresh;	// not advanced yet: events at its start time still fire
		}

		private const string kBaseLayer = "Base Layer.";
		private static readonly Dictionary<int, string> s_dHashedNames = new Dictionary<int, string>();

		private List<StateClip> m_pClips = new List<StateClip>();
		private Dictionary<string, bool> m_dBools = new Dictionary<string, bool>();
		private PlayingState m_pCurrent;
		private PlayingState m_pNext;
		private float m_fTransitionLeft;	// seconds of animator time left in the crossfade to m_pNext
		private float m_fSpeed = 1f;

		public float speed
		{
			get { return m_fSpeed; }
			set { m_fSpeed = value; }
		}

		// Stand-in extra (not Unity): declares a state of this animator with its clip length in seconds, whether it
		// loops and its animation events (functionName, time in seconds, parameter), which the animation step sends as
		// messages to this object when the state's time passes them. The first declared state is the default state.
		// A state that was never declared plays as a one-second clip that does not loop and has no events.
		public void AddClip(string stateName, float length, bool loop, params AnimationEvent[] events)
		{
			m_pClips.RemoveAll(c => c.name == stateName);
			AnimationEvent[] sorted = (AnimationEvent[])(events ?? new AnimationEvent[0]).Clone();
			System.Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
			m_pClips.Add(new StateClip { name = stateName, length = length, loop = loop, events = sorted });
		}

		// Stand-in extra (not Unity): a declared state that does not loop moves to nextStateName when its clip ends, as
		// the controller's exit transition does.
		public void SetExitState(string stateName, string nextStateName)
		{
			m_pClips.Find(c => c.name == stateName).next = nextStateName;
		}

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			int hash = (int)~crc;
			lock (s_dHashedNames)
			{
				s_dHashedNames[hash] = name;
			}
			return hash;
		}

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Play(FindClip(stateName), normalizedTime);
		}

		public void Play(int stateNameHash)
		{
			Play(stateNameHash, -1, float.NegativeInfinity);
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			Play(FindClip(stateNameHash), normalizedTime);
		}

		// transitionDuration is normalized: a fraction of the current state's length, as in Unity.
		public void CrossFade(string stateName, float transitionDuration)
		{
			CrossFade(FindClip(stateName), transitionDuration);
		}

		public void CrossFade(int stateNameHash, float transitionDuration)
		{
			CrossFade(FindClip(stateNameHash), transitionDuration);
		}

		public void SetBool(string name, bool value)
		{
			m_dBools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return m_dBools.TryGetValue(name, out value) && value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			EnterDefaultState();
			return Info(m_pCurrent);
		}

		// The state being crossfaded to; a nameHash of 0 when no crossfade is running.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return Info(m_pNext);
		}

		// Advances the states by deltaTime (scaled by speed) and sends the events whose time passes.
		public void Update(float deltaTime)
		{
			EnterDefaultState();
			if (m_pCurrent == null)
			{
				return;
			}
			float dt = deltaTime * m_fSpeed;
			PlayingState current = m_pCurrent;
			PlayingState next = m_pNext;
			Advance(current, dt);
			if (next != null && next == m_pNext)
			{
				Advance(next, dt);
				m_fTransitionLeft -= dt;
				if (m_fTransitionLeft <= 0f && next == m_pNext)
				{
					m_pCurrent = next;
					m_pNext = null;
				}
			}
			if (m_pNext == null && !m_pCurrent.clip.loop && m_pCurrent.clip.next != null && m_pCurrent.normalizedTime >= 1f)
			{
				Play(FindClip(m_pCurrent.clip.next), 0f);
			}
		}

		private void Play(StateClip clip, float normalizedTime)
		{
			if (clip == null)
			{
				return;
			}
			m_pNext = null;
			if (float.IsNegativeInfinity(normalizedTime) && m_pCurrent != null && m_pCurrent.clip.name == clip.name)
			{
				return;
			}
			m_pCurrent = new PlayingState { clip = clip, normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, fresh = true };
		}

		private void CrossFade(StateClip clip, float transitionDuration)
		{
			if (clip == null)
			{
				return;
			}
			EnterDefaultState();
			if (m_pCurrent == null || transitionDuration <= 0f)
			{
				Play(clip, 0f);
				return;
			}
			m_pNext = new PlayingState { clip = clip, fresh = true };
			m_fTransitionLeft = transitionDuration * m_pCurrent.clip.length;
		}

		private void EnterDefaultState()
		{
			if (m_pCurrent == null && m_pClips.Count > 0)
			{
				m_pCurrent = new PlayingState { clip = m_pClips[0], fresh = true };
			}
		}

		private StateClip FindClip(string stateName)
		{
			if (stateName.StartsWith(kBaseLayer))
			{
				stateName = stateName.Substring(kBaseLayer.Length);
			}
			StateClip clip = m_pClips.Find(c => c.name == stateName);
			return clip ?? new StateClip { name = stateName };
		}

		private StateClip FindClip(int hash)
		{
			StateClip clip = m_pClips.Find(c => StringToHash(c.name) == hash || StringToHash(kBaseLayer + c.name) == hash);
			if (clip != null)
			{
				return clip;
			}
			string name;
			lock (s_dHashedNames)
			{
				if (!s_dHashedNames.TryGetValue(hash, out name))
				{
					name = null;
				}
			}
			if (name == null)
			{
				Debug.LogWarning("Animator.GotoState: State could not be found (hash " + hash + ")");
				return null;
			}
			return FindClip(name);
		}

		private static AnimatorStateInfo Info(PlayingState state)
		{
			if (state == null)
			{
				return new AnimatorStateInfo();
			}
			return new AnimatorStateInfo(StringToHash(kBaseLayer + state.clip.name), StringToHash(state.clip.name), state.normalizedTime, state.clip.length, state.clip.loop);
		}

		// Moves a state on by dt seconds and sends the events whose time lies in the part played: looping states
		// send them on every cycle, others once up to the clip's end. normalizedTime keeps growing past 1, as in Unity.
		private void Advance(PlayingState state, float dt)
		{
			StateClip clip = state.clip;
			float from = state.normalizedTime * clip.length;
			float to = from + dt;
			bool fresh = state.fresh;
			state.normalizedTime = to / clip.length;
			state.fresh = false;
			if (clip.events.Length == 0 || dt < 0f)
			{
				return;
			}
			int lastCycle = clip.loop ? (int)System.Math.Floor(to / clip.length) : 0;
			for (int cycle = clip.loop ? (int)System.Math.Floor(from / clip.length) : 0; cycle <= lastCycle; cycle++)
			{
				foreach (AnimationEvent e in clip.events)
				{
					float t = e.time + cycle * clip.length;
					if ((t > from || (fresh && t >= from)) && t <= to)
					{
						e.Send(gameObject);
					}
				}
			}
		}
	}
}
