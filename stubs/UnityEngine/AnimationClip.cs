// Stand-in for UnityEngine.AnimationClip (Unity engine): a clip's name, length, wrap mode and events, given by the scene.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		private float m_fLength = 1f;
		private List<AnimationEvent> m_pEvents = new List<AnimationEvent>();

		// Settable here (stand-in extra): the scene gives the length in seconds; one second when it gives none.
		public float length
		{
			get { return m_fLength; }
			set { m_fLength = value; }
		}

		public WrapMode wrapMode { get; set; }

		public AnimationEvent[] events
		{
			get { return m_pEvents.ToArray(); }
			set { m_pEvents = new List<AnimationEvent>(value); m_pEvents.Sort((a, b) => a.time.CompareTo(b.time)); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			m_pEvents.Add(evt);
			m_pEvents.Sort((a, b) => a.time.CompareTo(b.time));
		}

		internal List<AnimationEvent> EventList
		{
			get { return m_pEvents; }
		}
	}
}
