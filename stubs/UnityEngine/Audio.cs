// Stand-ins for the Unity engine's AudioSource, AudioClip and AudioListener: they keep their flags (no sound).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }
		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
	}

	public class AudioClip : Object { }

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
