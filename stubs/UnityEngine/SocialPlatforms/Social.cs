// Stand-in for UnityEngine.Social (Unity Social API): plain; the local user signs in at once, achievement progress is recorded, no platform UI.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static StandInLocalUser s_pLocalUser = new StandInLocalUser();

		// Stand-in reader (tests): the progress reported by a signed-in user (achievement id, percent), oldest first.
		public static readonly List<KeyValuePair<string, double>> ReportedProgress = new List<KeyValuePair<string, double>>();

		static Social()
		{
			FrameHooks.Reset += () =>
			{
				s_pLocalUser = new StandInLocalUser();
				ReportedProgress.Clear();
			};
		}

		public static ILocalUser localUser
		{
			get { return s_pLocalUser; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (s_pLocalUser.authenticated)
			{
				ReportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
			}
			if (callback != null)
			{
				callback(s_pLocalUser.authenticated);
			}
		}

		public static void ShowAchievementsUI()
		{
		}

		public static void ShowLeaderboardUI()
		{
		}

		private class StandInLocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				if (callback != null)
				{
					callback(true);
				}
			}
		}
	}
}
