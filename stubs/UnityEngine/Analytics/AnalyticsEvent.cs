// Stand-in for UnityEngine.Analytics.AnalyticsEvent (Unity Analytics): records the events sent, sends nothing.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class AnalyticsEvent
	{
		// Stand-in reader (tests): the names of the events sent, oldest first; Host.Reset empties it.
		public static readonly List<string> RecordedEvents = new List<string>();

		static AnalyticsEvent()
		{
			FrameHooks.Reset += () => RecordedEvents.Clear();
		}

		public static void Custom(string eventName)
		{
			RecordedEvents.Add(eventName);
		}
	}
}
