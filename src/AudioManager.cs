/*
 * Keeps one audio object alive across scene loads and drives a looping menu music track through an
 * AudioController built in Awake from a child object named "MenuMusic". Update feeds each frame's
 * delta time to that controller, so FadeInMenuMusic and FadeOutMenuMusic only start fades that
 * then progress frame by frame. Global on and off set the listener volume directly.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	#region static variables
	private static bool m_IsCreated = false;
	#endregion
	
	#region private variables
	// Audiosources
	private AudioController m_MenuMusic;
	
	#endregion
	
	#region singleton methods
	private static AudioManager m_Instance = null;
	public static AudioManager GetSingleton()
	{
		if(m_Instance == null) 
		{
			Debug.LogError("AudioManager.GetSingleton() : Cannot get valid instance before initialization is done in Awake() method.");
		}
		return m_Instance;
	}
	#endregion
	
	#region properties
	public bool IsMenuMusicPlaying
	{
		get { return m_MenuMusic.IsPlaying; }
	}
	#endregion
	
	#region monobehaviour methods
	// Use this for initialization
	void Awake()
	{
		// The first instance becomes the singleton; any later copy, for example from reloading the
		// scene that holds it, destroys its whole game object.
		if(m_IsCreated == false) {
			m_Instance = this;
			DontDestroyOnLoad(this);
			m_IsCreated = true;
			GameObject menuMusicObj = transform.FindChild("MenuMusic").gameObject;
			if(menuMusicObj != null) {
				AudioSource menuMusic = menuMusicObj.GetComponent<AudioSource>();
				m_MenuMusic = new AudioController(menuMusic, true, 1f);
			}
		}
		else {
			Destroy(gameObject);
		}
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update() 
	{	
		// Only the first instance's Awake creates the controller, so other instances have none.
		if(m_MenuMusic != null) {
			m_MenuMusic.Update(Time.deltaTime);
		}
	}
	#endregion
	
	#region public methods
	
	// Sets global audio off
	public void SetGlobalAudioOff()
	{
		AudioListener.volume = 0f;
	}
	
	// Sets global audio on to full volume
	public void SetGlobalAudioOn()
	{
		AudioListener.volume = 1f;
    }
    
	public void FadeInMenuMusic()
	{
		// IsPlaying is true only after a fade-in completes, so a call during a fade-in or fade-out
		// restarts the track from volume zero.
		if(!m_MenuMusic.IsPlaying) {
			m_MenuMusic.FadeIn(4f);
		}
	}
	
	public void FadeOutMenuMusic()
	{
		// The fade starts at the current volume, so from full volume it takes one second and from
		// half volume half a second.
		m_MenuMusic.FadeOut(1f);
	}
	#endregion
}
