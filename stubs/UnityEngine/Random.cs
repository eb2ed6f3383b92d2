// Stand-in for UnityEngine.Random (Unity engine): random numbers from a seedable System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_rng = new System.Random();
		static int s_seed;

		public static int seed
		{
			get { return s_seed; }
			// Same seed, other numbers than Unity: this follows System.Random's sequence.
			set { s_seed = value; s_rng = new System.Random(value); }
		}

		// Integer range: min inclusive, max exclusive (min when the range is empty).
		public static int Range(int min, int max)
		{
			return max > min ? min + s_rng.Next(max - min) : (max < min ? max + 1 + s_rng.Next(min - max) : min);
		}

		// Float range: both ends inclusive.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)s_rng.NextDouble();
		}
	}
}
