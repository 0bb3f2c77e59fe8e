/*
 * Plays a one-shot, camera-facing sprite animation with its sound at a given position, freezes
 * while the game is paused through its LevelManager registration, and hands the object back to
 * EnemyControl once the animation goes idle.
 */
using UnityEngine;

public class Vaporize : MonoBehaviour, IPausable {
  private Camera         m_Camera;
  private SpriteAnimator m_SpriteAnimator;
  private AudioSource    m_AudioSource;
  private bool           m_IsGamePaused;

  private void Awake() {
    RegisterObject();
  }

  private void Start() {
    m_Camera = Camera.mainCamera;
  }

  private void Update() {
    if(m_IsGamePaused) {
      return;
    }

    // Turns the object to face the camera's view plane using the camera's up, rather than aiming
    // at the camera position.
    transform.LookAt(transform.position + m_Camera.transform.rotation * -Vector3.forward, 
                                          m_Camera.transform.rotation *  Vector3.up);

    // The animator is stepped by hand each frame; once idle, the object is handed back through
    // Destroy.
    if(m_SpriteAnimator != null) {
      if(m_SpriteAnimator.IsIdle) {
        Destroy();
      }
      else {
        m_SpriteAnimator.Update(Time.deltaTime);
      }
    }
  }

  public void Initialize(Vector3 position) {
    transform.position = position;

    // The animator is created once and reused when Initialize runs again on the same object.
    if(m_SpriteAnimator == null) {
      LoadSpriteAnimator();
    }

    m_SpriteAnimator.SetAnimation(32, 63, 0.01f, false);

    m_AudioSource = GetComponent<AudioSource>();
    if(m_AudioSource != null) {
      m_AudioSource.loop =  false;
      m_AudioSource.Play();
    }
  }

  public void Destroy() {
    EnemyControl.GetSingleton().DestroyVaporize( gameObject );
  }

  #region IPausable
  public void OnPauseGame() {
    m_IsGamePaused = true;
  }

  public void OnResumeGame() {
    m_IsGamePaused = false;
  }

  public void RegisterObject() {
    LevelManager.GetSingleton().RegisterPausableObject(this);
  }
  #endregion
  #region Internal Methods
  private void LoadSpriteAnimator() {
    MeshFilter meshFilter = gameObject.GetComponentInChildren(typeof(MeshFilter)) as MeshFilter;
    m_SpriteAnimator = new SpriteAnimator(meshFilter.mesh, 8);
  }
  #endregion
}
