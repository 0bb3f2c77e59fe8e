// Stand-in for the Unity engine's Time: deltaTime is EngineHost.FrameStep times timeScale.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime { get { return EngineHost.FrameStep * timeScale; } }
	}
}
