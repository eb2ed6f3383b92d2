/*
 * Tracks the whole days elapsed since the first recorded session and keeps a per-day count of
 * interstitials shown, with both persisted in PlayerPrefs. Awake records the first-session time
 * once and loads the saved count. Each session start, from Start or a resume, compares the current
 * day number with the stored one and resets the count when the day has advanced. A session flag
 * pairs each begin with one end, so repeated callbacks do nothing.
 */
using UnityEngine;
using System;
using System.Globalization;


public class BeastQuest_DaysCounterForAdvertising : Manager<BeastQuest_DaysCounterForAdvertising> {
	private const bool LOGS_ARE_ENABLED = false;

	// PlayerPrefs keys
	private const string kIsFirstSession = "is_first_session";
	private const string kFirstSessionDateTime = "first_session_date_time";
	private const string kElapsedDaysAtTodayKey = "elapsed_days_at_today";
	
	private const string kChartboostInterstitialsShownTodayKey = "chartboost_interstitials_shown_today";
	private const string kBoostVideosShownTodayKey = "chartboost_videos_shown_today";
	
	// Interlan variables
	private int elapsedDaysAtToday = 0;
	
	// Counters
	private int chartboostInterstitialsShownToday = 0;
	
	/// <summary>
	/// True between OnSessionBegin and OnSessionEnd, so Start and an unpause cannot both run the
	/// day check.
	/// </summary>
	private bool sessionGuard = false;
	
	// =====================================================
	// == Properties (BEGIN)
	// =====================================================

    /// <summary>
    /// Singleton instance.
    /// </summary>
    public static BeastQuest_DaysCounterForAdvertising Instance { get { return Manager<BeastQuest_DaysCounterForAdvertising>.Get (); } }
    
    public int ChartboostInterstitialsShownToday { get { return chartboostInterstitialsShownToday;} }
    
// =====================================================
	// == Properties (END)
	// =====================================================
	
	public void OnChartboostInterstitialShown()
	{
		Log ("OnChartboostInterstitialShown");
		// Persisted right away rather than at session end, so the stored count stays current.
		++chartboostInterstitialsShownToday;
		SaveCounters();
	}
	
	public int GetDaysPassedSinceFirstSession ()
	{
		DateTime firstDateTime = GetUtcDate (kFirstSessionDateTime);
		// TotalDays is cast to float and floored, so only full 24-hour spans count. For example, a
		// first session at 10:00 and a check at 09:00 two calendar days later gives 1.96 days,
		// floored to 1.
		return Mathf.FloorToInt ((float) (DateTime.UtcNow - firstDateTime).TotalDays);
	}
	
	void Awake ()
	{
		base.Awake ();

		DontDestroyOnLoad (gameObject);
		
		// The first-session time must be stored before any day count is computed. Counters are
		// loaded here so that OnSessionBegin, run from Start, can reset them if the day has
		// changed.
		sessionGuard = false;
		
		// Save first session date
		SaveFirtSessionDateTime ();

		// Loads the saved date and applies the corresponding changes
		LoadCounters();
	}
	
	void Start ()
	{		
        if (!sessionGuard)
            OnSessionBegin ();
	}
	
	void OnApplicationPause(bool paused)
	{
		// Check pause and resume
        if (paused)
        {
            if (sessionGuard)
                OnSessionEnd ();
        }
        else
        {			
            if (!sessionGuard)
                OnSessionBegin ();
		}
	}
	
	void OnApplicationQuit()
	{
        if (sessionGuard)
            OnSessionEnd ();
	}

	void OnSessionBegin ()
	{		
		sessionGuard = true;
		Log ("OnSessionBegin");
		
		// A missing key yields -1, so the very first session (0 days passed) counts as a new day:
		// it stores 0 and resets the counter.
		elapsedDaysAtToday = PlayerPrefs.GetInt (kElapsedDaysAtTodayKey, -1);

		Log ("OnSessionBegin - elapsedDaysAtToday: " + elapsedDaysAtToday + " - daysPassedSinceFirstSession: " + GetDaysPassedSinceFirstSession ());
		
		// Check if it is a new day in the game
		if (GetDaysPassedSinceFirstSession() > elapsedDaysAtToday)
		{
			elapsedDaysAtToday = GetDaysPassedSinceFirstSession();
			// Not saved here; the PlayerPrefs.Save in ResetCounters, called next, writes this
			// value together with the zeroed count.
			PlayerPrefs.SetInt (kElapsedDaysAtTodayKey, elapsedDaysAtToday);

			Log ("OnSessionBegin - New Day - elapsedDaysAtToday: " + elapsedDaysAtToday);
			
			// New day at the game
			ResetCounters();			
		}
	}

	void OnSessionEnd ()
	{
		Log ("OnSessionEnd");
		// Only clears the flag; the counter and day number are already saved whenever they change.
		sessionGuard = false;
	}
	
	private void SaveFirtSessionDateTime ()
	{
		// The flag defaults to 1 when absent, so only the first launch writes the date and later
		// launches keep the original time.
		bool isFirstSession = (PlayerPrefs.GetInt (kIsFirstSession, 1) == 1);
		
		if (isFirstSession)
		{
			Log ("It is the first session");
			
			PlayerPrefs.SetInt (kIsFirstSession, 0);
			SaveUtcDate (kFirstSessionDateTime, DateTime.UtcNow);
			PlayerPrefs.Save ();			
		}
	}
	
	private void ResetCounters()
	{
		Log ("ResetCounters");
		chartboostInterstitialsShownToday = 0;
		SaveCounters();
	}
	
	private void LoadCounters()
	{
		chartboostInterstitialsShownToday = PlayerPrefs.GetInt(kChartboostInterstitialsShownTodayKey, 0);
		Log("LoadCounters - chartboostToday: " + chartboostInterstitialsShownToday);
	}
	
	private void SaveCounters()
	{
		Log("SaveCounters - chartboostToday: " + chartboostInterstitialsShownToday);
		PlayerPrefs.SetInt(kChartboostInterstitialsShownTodayKey, chartboostInterstitialsShownToday);
		PlayerPrefs.Save();
	}
	
	private void SaveUtcDate (string key, DateTime dateTime)
	{
		Log ("SaveUtcDate - " + key + " - " + dateTime.Ticks.ToString (CultureInfo.InvariantCulture) + " -> " + dateTime);
		// Stored as an invariant-culture tick string because PlayerPrefs has no long setter;
		// GetUtcDate parses it back.
		PlayerPrefs.SetString (key, dateTime.Ticks.ToString (CultureInfo.InvariantCulture));
	}
	
	private DateTime GetUtcDate (string key)
	{
		string ticksString = PlayerPrefs.GetString (key, string.Empty);
		
		long ticks;
		// NumberStyles.None accepts digits only, so a sign, spaces or other text fall through to
		// the tick-zero result.
		if (!string.IsNullOrEmpty (ticksString) && long.TryParse (ticksString, NumberStyles.None, CultureInfo.InvariantCulture, out ticks))
		{
			return new DateTime (ticks, DateTimeKind.Utc);
		}
		else
		{
			// Tick zero makes GetDaysPassedSinceFirstSession return a very large number of days.
			return new DateTime (0L, DateTimeKind.Utc);
		}
	}
	
	private void Log (string logStr)
	{	
	}
}
