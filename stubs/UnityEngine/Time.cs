// Stand-in for UnityEngine.Time (Unity engine): frame time that advances with the host's frame steps, not the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time, s_unscaledTime, s_levelLoadTime;
		private static float s_timeScale = 1f;

		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get { return (float)s_unscaledTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
		public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }
		public static int frameCount { get; private set; }

		// The frame loop runs one fixed step per frame: fixedDeltaTime is this frame's deltaTime.
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			s_unscaledTime += dt;
			deltaTime = dt * s_timeScale;
			s_time += deltaTime;
			fixedDeltaTime = deltaTime;
		}

		internal static void Reset()
		{
			s_time = s_unscaledTime = s_levelLoadTime = 0;
			s_timeScale = 1f;
			deltaTime = unscaledDeltaTime = 0f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
