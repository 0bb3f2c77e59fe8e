// Stand-in for the Unity engine's Screen: settable size in pixels (default 480x320).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 480;
		public static int height = 320;
	}
}
