// Stand-ins for the Unity engine's coroutine types: Coroutine, WaitForSeconds, WaitForFixedUpdate.
namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal System.Collections.IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal object m_Wait;
		internal float m_ResumeTime;
		internal int m_WaitFrame;
	}

	/// <summary>Waits the given seconds of scaled game time.</summary>
	public sealed class WaitForSeconds
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate { }
}
