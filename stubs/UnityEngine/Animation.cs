// Stand-in for UnityEngine.Animation (Unity engine): legacy animation with named states whose clips (length, wrap mode, events) the scene gives.
using System.Collections.Generic;

namespace UnityEngine
{
	// Scenes declare clips with Unity's own API: new AnimationClip { name = "Open", length = 0.5f, wrapMode = WrapMode.Once },
	// clip.AddEvent(...), animation.AddClip(clip, "Open"), animation.clip = clip. A state asked for by a name the scene did not
	// give is made on the spot with a one-second clip of that name. The first clip added becomes the default clip when none is set.
	public class Animation : Behaviour
	{
		private List<AnimationState> m_pStates = new List<AnimationState>();
		private AnimationClip m_pClip;
		private bool m_bPlayAutomatically = true;
		private WrapMode m_eWrapMode;

		public AnimationClip clip
		{
			get { return m_pClip; }
			set { m_pClip = value; }
		}

		// Plays the default clip when the component starts being stepped (first frame, or again after being inactive).
		public bool playAutomatically
		{
			get { return m_bPlayAutomatically; }
			set { m_bPlayAutomatically = value; }
		}

		// Wrap mode of states whose own and whose clip's wrap mode are Default; Default here means Once.
		public WrapMode wrapMode
		{
			get { return m_eWrapMode; }
			set { m_eWrapMode = value; }
		}

		public AnimationState this[string name]
		{
			get { return State(name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_pStates.RemoveAll(s => s.name == newName);
			m_pStates.Add(new AnimationState(newName, clip));
			if (m_pClip == null)
			{
				m_pClip = clip;
			}
		}

		public AnimationClip GetClip(string name)
		{
			return State(name).clip;
		}

		public bool Play()
		{
			if (m_pClip == null)
			{
				return false;
			}
			AnimationState state = m_pStates.Find(s => s.clip == m_pClip);
			if (state == null)
			{
				AddClip(m_pClip, m_pClip.name);
				state = m_pStates[m_pStates.Count - 1];
			}
			Play(state);
			return true;
		}

		public bool Play(string animation)
		{
			Play(State(animation));
			return true;
		}

		public void Rewind()
		{
			foreach (AnimationState state in m_pStates)
			{
				state.time = 0f;
			}
		}

		// Nothing to pose: the stand-in has no bones or curves.
		public void Sample()
		{
		}

		// Advances the playing states by dt (scaled by each state's speed), sends the events whose time passes and
		// stops (and rewinds) the states that reach the end of a clip that plays once.
		// started: not stepped in the previous step (first frame, or active again).
		internal void Step(float dt, bool started)
		{
			if (started && m_bPlayAutomatically && !m_pStates.Exists(s => s.enabled))
			{
				Play();
			}
			foreach (AnimationState state in m_pStates.ToArray())
			{
				if (state.enabled)
				{
					Advance(state, dt * state.speed);
				}
			}
		}

		private void Play(AnimationState state)
		{
			foreach (AnimationState other in m_pStates)
			{
				if (other != state && other.enabled)
				{
					other.Stop();
				}
			}
			if (!state.enabled)
			{
				state.enabled = true;
				state.fresh = true;
			}
		}

		private AnimationState State(string name)
		{
			AnimationState state = m_pStates.Find(s => s.name == name);
			if (state == null)
			{
				AddClip(new AnimationClip { name = name }, name);
				state = m_pStates[m_pStates.Count - 1];
			}
			return state;
		}

		private void Advance(AnimationState state, float dt)
		{
			WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : state.clip.wrapMode != WrapMode.Default ? state.clip.wrapMode : m_eWrapMode;
			bool loop = mode == WrapMode.Loop || mode == WrapMode.PingPong;
			float length = state.clip.length;
			float from = state.time;
			float to = from + dt;
			bool fresh = state.fresh;
			state.time = to;
			state.fresh = false;
			if (dt >= 0f)
			{
				int lastCycle = loop ? (int)System.Math.Floor(to / length) : 0;
				for (int cycle = loop ? (int)System.Math.Floor(from / length) : 0; cycle <= lastCycle; cycle++)
				{
					foreach (AnimationEvent e in state.clip.EventList.ToArray())
					{
						float t = e.time + cycle * length;
						if ((t > from || (fresh && t >= from)) && t <= to)
						{
							e.Send(gameObject);
						}
					}
				}
			}
			if (!loop && mode != WrapMode.ClampForever && to >= length && state.enabled)
			{
				state.Stop();
			}
		}
	}
}
