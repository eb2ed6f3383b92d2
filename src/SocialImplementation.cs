/*
 * Declares the calls each platform's sign-in and achievements service must implement; IsLoggedIn,
 * starting false, is its only state, and nothing here sets it.
 */
using UnityEngine;

// A platform's sign-in and achievements service, behind BeastQuest_Social.
public abstract class SocialImplementation : MonoBehaviour
{
	public bool IsLoggedIn = false;

	public abstract void Init();
	public abstract void LogIn();
	public abstract void OnApplicationResumed();
	public abstract void ReportAchievementDone(GameCenterAchievements.AchievementType id, float perc);
	public abstract void ShowAchievements();
	public abstract void ShowLeaderboards();
}
