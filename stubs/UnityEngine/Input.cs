// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode: touches and keys are fed by EngineHost.
namespace UnityEngine
{
	public static class Input
	{
		public static int touchCount { get { return EngineHost.s_Touches.Length; } }
		public static Touch GetTouch(int index) { return EngineHost.s_Touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return EngineHost.s_KeysDown.Contains(key); }
	}

	public struct Touch
	{
		private Vector2 m_Position;
		private TouchPhase m_Phase;

		public Touch(Vector2 position, TouchPhase phase) { m_Position = position; m_Phase = phase; }

		public Vector2 position { get { return m_Position; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public enum KeyCode { Escape }
}
