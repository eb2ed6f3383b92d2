/*
 * Keeps one scene-persistent component that forwards achievement reports and the leaderboard and
 * achievement screens to a platform implementation. Awake publishes the static instance, then
 * attaches the Android implementation, initializes it and logs in. Each public call returns early
 * while no implementation exists, and resuming the app notifies the implementation.
 */
using UnityEngine;
using System;

public class BeastQuest_Social : MonoBehaviour
{
    public static BeastQuest_Social Instance                      { get { return instance; } }

    private const bool LOGS_ARE_ENABLED = false;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before this object wakes and
    /// after it is destroyed.
    /// </summary>
    protected static BeastQuest_Social instance = null;

    private SocialImplementation implementation;

    public static int GetBehaviourID()
    {
        return 499575809;
    }

    public bool IsLoggedIn
    {
        get
        {
            return implementation.IsLoggedIn;
        }
    }

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        Init();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void Init()
    {
        Log("Init");
        // Must run first, because Init and LogIn are called on the field it fills.
        SetImplementation();
        implementation.Init();
        implementation.LogIn();
    }

    private void SetImplementation()
    {
        implementation = gameObject.AddComponent<AndroidSocialImplementation>();
    }

    private void OnApplicationPause( bool paused )
    {
        if ( !paused )
        {
            implementation.OnApplicationResumed();
        }
    }

    #region SOCIAL FUNCTIONS

    public void ReportAchievementDone( GameCenterAchievements.AchievementType id, float perc )
    {
        if ( implementation == null ) return;

        Log( "ReportAchievementDone - id: " + id + " - perc: " + perc + " - IsLoggedIn: " + implementation.IsLoggedIn );

        // While logged out, the report is not forwarded, and this method makes no login attempt.
        if ( implementation.IsLoggedIn )
        {
            implementation.ReportAchievementDone( id, perc );
        }
    }

    public void ShowLeaderboards()
    {
        if ( implementation == null ) return;

        Log( "ShowLeaderboards - IsLoggedIn: " + implementation.IsLoggedIn );

        // Unlike reporting, showing a screen asks for a login first, then calls the display
        // without checking IsLoggedIn again.
        if ( !implementation.IsLoggedIn )
        {
            implementation.LogIn();
        }

        implementation.ShowLeaderboards();
    }

    public void ShowAchievements()
    {
        if ( implementation == null ) return;

        Log( "ShowAchievements - IsLoggedIn: " + implementation.IsLoggedIn );

        if ( !implementation.IsLoggedIn )
        {
            implementation.LogIn();
        }

        implementation.ShowAchievements();
    }

    #endregion

    public GameCenterAchievements.AchievementType GetAchievementType(string achievementType)
    {
        var achiCount = Enum.GetValues(typeof(GameCenterAchievements.AchievementType)).Length;
        // Each index from 0 to count minus 1 is cast to the enum, so only values numbered
        // contiguously from zero are found; with three types, it tests 0, 1 and 2.
        for (var i = 0; i < achiCount; i++)
        {
            if (GameCenterAchievements.Instance.GetAchievementID((GameCenterAchievements.AchievementType) i).Equals(achievementType) )
                return (GameCenterAchievements.AchievementType) i;
        }
        // When no ID matches, the result is -1, which callers must treat as not found.
        return (GameCenterAchievements.AchievementType) (-1);
    }

    private void Log(string logStr)
    {
    }
}
