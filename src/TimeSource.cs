using UnityEngine;

// A clock of the game's framework (TimeManager.MasterSource, InterpolatedTimeEffects.TimeSource, UIManager.UITimeSource):
// each frame it advances by the engine's frame time times TimeMultiplier, or not at all while paused.
// It catches up on first reading in a frame, so every reader of a frame sees the same time whatever the update order.
public class TimeSource
{
	public float TimeMultiplier = 1f;

	private float m_fTotalTime;
	private float m_fDeltaTime;
	private bool m_bPaused;
	private int m_iFrame = -1;

	public float TotalTime
	{
		get
		{
			Sync();
			return m_fTotalTime;
		}
	}

	public float DeltaTime
	{
		get
		{
			Sync();
			return m_fDeltaTime;
		}
	}

	public bool IsPaused
	{
		get { return m_bPaused; }
	}

	public void Pause()
	{
		Sync();
		m_bPaused = true;
	}

	public void Resume()
	{
		Sync();
		m_bPaused = false;
	}

	// Advances once per frame (the frame it is made in counts from zero).
	public void Sync()
	{
		int iFrame = Time.frameCount;
		if (iFrame == m_iFrame)
		{
			return;
		}
		bool bFirst = m_iFrame < 0;
		m_iFrame = iFrame;
		m_fDeltaTime = (bFirst || m_bPaused) ? 0f : Time.deltaTime * TimeMultiplier;
		m_fTotalTime += m_fDeltaTime;
	}
}
