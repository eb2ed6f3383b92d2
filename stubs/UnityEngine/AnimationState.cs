// Stand-in for UnityEngine.AnimationState (Unity engine): a named state of a legacy Animation: its clip, time, speed, wrap mode.
namespace UnityEngine
{
	public class AnimationState : TrackedReference
	{
		private string m_sName;
		private AnimationClip m_pClip;
		private float m_fTime;
		private float m_fSpeed = 1f;
		private bool m_bEnabled;
		private WrapMode m_eWrapMode;
		internal bool fresh;	// just started: events at its start time still fire

		internal AnimationState(string name, AnimationClip clip)
		{
			m_sName = name;
			m_pClip = clip;
		}

		public string name { get { return m_sName; } }
		public AnimationClip clip { get { return m_pClip; } }
		public float length { get { return m_pClip.length; } }

		public float time
		{
			get { return m_fTime; }
			// Any set, even to the same time, lets events at that time fire again.
			set { m_fTime = value; fresh = true; }
		}

		public float normalizedTime
		{
			get { return m_fTime / m_pClip.length; }
			set { time = value * m_pClip.length; }
		}

		public float speed
		{
			get { return m_fSpeed; }
			set { m_fSpeed = value; }
		}

		// Playing or not.
		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_eWrapMode; }
			set { m_eWrapMode = value; }
		}

		internal void Stop()
		{
			m_bEnabled = false;
			m_fTime = 0f;
		}
	}
}
