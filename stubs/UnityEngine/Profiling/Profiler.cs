// Stand-in for UnityEngine.Profiling.Profiler (Unity engine): with no profiler attached, samples do nothing.
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}
}
