// Stand-ins for the Unity engine's coroutine yield types: YieldInstruction, Coroutine, WaitForSeconds, WaitForFixedUpdate.
namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal System.Collections.IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal object m_Wait;
		internal float m_ResumeTime;
		internal int m_WaitFrame;
	}

	/// <summary>Waits the given seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
