// Stand-in for UnityEngine.Screen (Unity engine): the screen size (1280x720 unless the host sets another).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static int sleepTimeout { get; set; }
	}
}
