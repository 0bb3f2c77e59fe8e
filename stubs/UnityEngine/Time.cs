// Stand-in for the Unity engine's Time: deltaTime is EngineHost.FrameStep times timeScale.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime { get { return EngineHost.FrameStep * timeScale; } }
		/// <summary>Scaled seconds since the start, at the beginning of this frame.</summary>
		public static float time { get { return EngineHost.s_Time; } }
		/// <summary>Unscaled seconds since the start.</summary>
		public static float realtimeSinceStartup { get { return EngineHost.s_RealTime; } }
		public static int frameCount { get { return EngineHost.FrameCount; } }
	}
}
