// Stand-in for the Unity engine's MonoBehaviour: the base of game scripts; messages are sent by EngineHost.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}
	}
}
