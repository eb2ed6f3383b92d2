namespace DALTETEC.Math
{
	// Penner easing curves: value at time t of a change from b by c over duration d.
	public static class DALTETECEasing
	{
		public static float EaseInCubic(float t, float b, float c, float d)
		{
			t /= d;
			return c * t * t * t + b;
		}

		public static float EaseInOutCirc(float t, float b, float c, float d)
		{
			t /= d / 2f;
			if (t < 1f)
			{
				return -c / 2f * ((float)System.Math.Sqrt(1f - t * t) - 1f) + b;
			}
			t -= 2f;
			return c / 2f * ((float)System.Math.Sqrt(1f - t * t) + 1f) + b;
		}

		public static float EaseInOutSine(float t, float b, float c, float d)
		{
			return -c / 2f * ((float)System.Math.Cos(System.Math.PI * t / d) - 1f) + b;
		}
	}
}
