// Stand-ins for the Unity engine's Animation, AnimationState, AnimationClip and WrapMode: the component remembers
// its clip states and which one plays (nothing is animated).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		public WrapMode wrapMode = WrapMode.Default;
		public AnimationClip clip;
		List<AnimationState> m_States = new List<AnimationState>();
		AnimationState m_Playing;

		public void AddClip(AnimationClip clip, string newName)
		{
			if (this[newName] == null)
				m_States.Add(new AnimationState(newName, clip));
		}

		/// <summary>The state of that name, or null.</summary>
		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_States)
					if (s.name == name)
						return s;
				return null;
			}
		}

		/// <summary>The playing clip's name, or null.</summary>
		public string PlayingClip { get { return m_Playing == null ? null : m_Playing.name; } }
		public bool isPlaying { get { return m_Playing != null; } }
		public bool IsPlaying(string name) { return m_Playing != null && m_Playing.name == name; }

		/// <summary>Plays the named clip (its state is created if the clip was never added).</summary>
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				s = new AnimationState(animation, null);
				m_States.Add(s);
			}
			m_Playing = s;
			return true;
		}

		public bool Play()
		{
			if ((object)clip != null)
				return Play(clip.name);
			if (m_States.Count == 0)
				return false;
			m_Playing = m_States[0];
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop() { m_Playing = null; }

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		internal override void AfterClone()
		{
			string playing = PlayingClip;
			List<AnimationState> states = m_States;
			m_States = new List<AnimationState>();
			m_Playing = null;
			foreach (AnimationState s in states)
			{
				AnimationState copy = new AnimationState(s.name, s.clip);
				copy.speed = s.speed;
				copy.wrapMode = s.wrapMode;
				m_States.Add(copy);
				if (s.name == playing)
					m_Playing = copy;
			}
		}
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode = WrapMode.Default;
		public bool enabled = true;

		public AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
	}

	public class AnimationClip : Object { }

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
