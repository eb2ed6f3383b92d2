/*
 * Sign-in state is held in IsLoggedIn: LogIn starts one authentication at a time and its callback
 * stores the result, while a resume re-reads the platform's own flag. A progress report reaches
 * GameCenterAchievements only after the platform accepts it, with 100 or more marking the
 * achievement done.
 */
using UnityEngine;

// The platform services through Unity's Social API (local user sign-in, achievement progress, platform UIs).
public class AndroidSocialImplementation : SocialImplementation
{
	private bool m_bLoggingIn = false;

	public override void Init()
	{
		IsLoggedIn = false;
	}

	public override void LogIn()
	{
		if (IsLoggedIn || m_bLoggingIn)
		{
			return;
		}
		// Set before Authenticate, so another LogIn while the first is pending returns early until
		// OnAuthenticated clears it.
		m_bLoggingIn = true;
		Social.localUser.Authenticate(OnAuthenticated);
	}

	private void OnAuthenticated(bool bSuccess)
	{
		m_bLoggingIn = false;
		IsLoggedIn = bSuccess;
	}

	public override void OnApplicationResumed()
	{
		IsLoggedIn = Social.localUser.authenticated;
	}

	public override void ReportAchievementDone(GameCenterAchievements.AchievementType id, float perc)
	{
		Social.ReportProgress(GameCenterAchievements.Instance.GetAchievementID(id), perc, delegate(bool bSuccess)
		{
			if (bSuccess)
			{
				GameCenterAchievements.Instance.OnAchievementProgressSent(id, perc >= 100f);
			}
		});
	}

	public override void ShowAchievements()
	{
		Social.ShowAchievementsUI();
	}

	public override void ShowLeaderboards()
	{
		Social.ShowLeaderboardUI();
	}
}
