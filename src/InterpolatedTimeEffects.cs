using System.Collections.Generic;
using UnityEngine;

// Slow-motion effects (on the GameManagers object): each AddInterpEffect(duration, from, to) ramps the game time's
// multiplier (TimeManager.MasterSource.TimeMultiplier) from one value to another; effects run one after the other.
// TimeSource is its own clock, which the slow motion does not touch (the QTEs time themselves with it).
public class InterpolatedTimeEffects : Manager<InterpolatedTimeEffects>
{
	private class Effect
	{
		public float duration;
		public float from;
		public float to;
		public float startTime = -1f;
	}

	public static InterpolatedTimeEffects Instance { get { return Manager<InterpolatedTimeEffects>.Get(); } }

	public TimeSource TimeSource = new TimeSource();

	private List<Effect> m_effects = new List<Effect>();

	public void AddInterpEffect(float fDuration, float fFrom, float fTo)
	{
		Effect e = new Effect();
		e.duration = fDuration;
		e.from = fFrom;
		e.to = fTo;
		m_effects.Add(e);
		if (m_effects.Count == 1)
		{
			Step();
		}
	}

	public bool IsRallenty()
	{
		return TimeManager.Instance.MasterSource.TimeMultiplier < 1f;
	}

	private void Update()
	{
		Step();
	}

	private void Step()
	{
		float fNow = TimeSource.TotalTime;
		TimeSource pMaster = TimeManager.Instance.MasterSource;
		while (m_effects.Count > 0)
		{
			Effect e = m_effects[0];
			if (e.startTime < 0f)
			{
				e.startTime = fNow;
			}
			float t = e.duration > 0f ? (fNow - e.startTime) / e.duration : 1f;
			pMaster.TimeMultiplier = Mathf.Lerp(e.from, e.to, Mathf.Clamp01(t));
			if (t < 1f)
			{
				return;
			}
			m_effects.RemoveAt(0);
			if (m_effects.Count > 0)
			{
				m_effects[0].startTime = e.startTime + e.duration;
			}
		}
	}
}
