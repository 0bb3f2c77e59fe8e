// Stand-ins for the Unity engine's AudioSource and AudioListener: they keep their flags (no sound).
namespace UnityEngine
{
	public class AudioSource : Component
	{
		public bool loop;
		public float volume = 1f;
		private bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }
		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
