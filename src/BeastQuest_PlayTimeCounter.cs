/*
 * Adds up the real seconds spent in world sessions into a PlayerPrefs float and saves it when each
 * session ends. A session's time is also banked when the app is paused or quits. A session cut
 * short by a pause starts timing again when the app resumes.
 */
using UnityEngine;

// Counts the time played in the worlds (PlayerPrefs "play_time_seconds"), session by session.
public class BeastQuest_PlayTimeCounter : Manager<BeastQuest_PlayTimeCounter>
{
	private const string kPlayTimeKey = "play_time_seconds";

	public static BeastQuest_PlayTimeCounter Instance { get { return Manager<BeastQuest_PlayTimeCounter>.Get(); } }

	/// <summary>
	/// -1 means no session is being timed, so OnWorldSessionEnd returns early and the same span is
	/// never added twice.
	/// </summary>
	private float m_fSessionStart = -1f;
	private bool m_bPausedInSession = false;

	private new void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	public void OnWorldSessionBegin()
	{
		m_fSessionStart = Time.realtimeSinceStartup;
	}

	public void OnWorldSessionEnd()
	{
		if (m_fSessionStart < 0f)
		{
			return;
		}
		PlayerPrefs.SetFloat(kPlayTimeKey, PlayerPrefs.GetFloat(kPlayTimeKey, 0f) + Time.realtimeSinceStartup - m_fSessionStart);
		PlayerPrefs.Save();
		m_fSessionStart = -1f;
	}

	private void OnApplicationPause(bool bPaused)
	{
		if (bPaused)
		{
			// Read before OnWorldSessionEnd sets the start back to -1, so resuming restarts timing
			// only if a session was running.
			m_bPausedInSession = m_fSessionStart >= 0f;
			OnWorldSessionEnd();
		}
		else if (m_bPausedInSession)
		{
			OnWorldSessionBegin();
		}
	}

	private void OnApplicationQuit()
	{
		OnWorldSessionEnd();
	}
}
