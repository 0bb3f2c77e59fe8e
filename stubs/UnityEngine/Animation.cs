// Stand-ins for the Unity engine's Animation, AnimationState, AnimationClip and WrapMode: the component remembers
// its clip states and which clip plays (nothing is animated).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Component, IEnumerable
	{
		public WrapMode wrapMode;
		private List<AnimationState> m_States = new List<AnimationState>();
		private string m_Playing;

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.Add(new AnimationState(newName));
		}

		public bool IsPlaying(string name) { return m_Playing == name; }

		public void CrossFade(string animation) { m_Playing = animation; }

		public void Stop() { m_Playing = null; }

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		/// <summary>A copy gets states of its own.</summary>
		internal override void AfterClone()
		{
			List<AnimationState> states = m_States;
			m_States = new List<AnimationState>();
			foreach (AnimationState s in states)
			{
				AnimationState copy = new AnimationState(s.name);
				copy.speed = s.speed;
				m_States.Add(copy);
			}
		}
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;

		public AnimationState(string name) { this.name = name; }
	}

	public class AnimationClip : Object { }

	public enum WrapMode { Default, Loop }
}
