using UnityEngine;

/// <summary>
/// Drives one AudioSource through fade-in, playing, fade-out and stopped states; Update must be
/// called every frame for fades to progress.
/// </summary>
public class AudioController
{
	#region variables	
	private AudioSource m_AudioSource;
	
	private AudioState m_CurrentState;
	private float m_FadeTime;
	private float m_FadeDuration;
	
	private readonly float MaxVolume; 
	#endregion
	
	#region constructor
	public AudioController(AudioSource audioSource, bool loop, float maxVolume)
	{
		m_AudioSource = audioSource;
		m_AudioSource.loop = loop;
		m_CurrentState = AudioState.Stopped;
		m_AudioSource.Stop();
		m_FadeTime = 0f;
		// Volume is clamped to 1 because that is the AudioSource maximum; values below 1 are kept
		// as given.
		if (maxVolume > 1f) {
			maxVolume = 1f;
		}
		MaxVolume = maxVolume;
	}
	#endregion
	
	#region properties
	public bool IsPlaying
	{
		get
		{
			if(m_CurrentState == AudioState.Playing) {
				return true;
			}
			else {
				return false;
			}
		}
	}
	#endregion
	
	#region public methods
	public void Update(float deltaTime)
	{
		if(m_CurrentState == AudioState.FadeIn) {
			m_FadeTime += deltaTime;
			// Volume rises linearly with elapsed time, e.g. a 4 second fade reaches 0.5 after 2
			// seconds and stops rising once it reaches MaxVolume.
			float volume = m_FadeTime / m_FadeDuration;
			m_AudioSource.volume = volume;
			if(volume >= MaxVolume) {
				m_AudioSource.volume = MaxVolume;
				m_CurrentState = AudioState.Playing;
			}
		}
		else if(m_CurrentState == AudioState.FadeOut) {
			// Fade-out counts the same timer back down, so volume falls from where it was at the
			// rate of 1 per duration, regardless of MaxVolume.
			m_FadeTime -= deltaTime;
			float volume = m_FadeTime / m_FadeDuration;
			m_AudioSource.volume = volume;
			if(volume <= 0f) {
				m_AudioSource.Stop();
				m_CurrentState = AudioState.Stopped;				
			}
		}
	}

	public void FadeIn(float fadeDuration)
	{
		m_FadeTime = 0f;
		m_FadeDuration = fadeDuration;
		m_CurrentState = AudioState.FadeIn;
		m_AudioSource.volume = 0f;
		m_AudioSource.Play();		
	}
	
	public void FadeOut(float fadeDuration)
	{
		// Starting the timer at the current volume's share of the duration makes the fade-out
		// start from that volume, also during a fade-in.
		m_FadeTime = m_AudioSource.volume * fadeDuration;
		m_FadeDuration = fadeDuration;
		m_CurrentState = AudioState.FadeOut;
	}
	#endregion
	
	#region private types
	private enum AudioState
	{
		FadeIn,
		FadeOut,
		Playing,
		Stopped,
	}
	#endregion
}
