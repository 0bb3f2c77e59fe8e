using UnityEngine;

/// <summary>
/// Floating pickup that rises from where it spawned, faces the camera, plays its sprite animation
/// and hands itself back to EnemyControl when its life runs out.
/// </summary>
public class Collectable : MonoBehaviour, IPausable
{
    private float MaxDistance = 5.0f;
    private float MoveSpeed = 1.0f;
    private float MaxLife = 10.0f;

    // Only give members access to interface.
    private Camera m_Camera;
    private Vector3 m_StartPosition;
    private float m_Life;
    private SpriteAnimator m_SpriteAnimator;
    private bool m_IsGamePaused = false;

    // Properties getters.
    public bool IsActive
    {
        get { return gameObject.active; }
    }

    /// <summary>
    /// Registering in Awake requires LevelManager to exist before any collectable is created.
    /// </summary>
    void Awake()
    {
        // Register this object with LevelManager so it recieves
        // notifications of game paused/resumed.
        RegisterObject();
    }

	// Use this for initialization
	void Start () 
    {
        m_Camera = Camera.mainCamera;
        MeshFilter meshFilter = gameObject.GetComponentInChildren(typeof(MeshFilter)) as MeshFilter;
        // Initialize can run before Start, which is why ResetAnim checks for a null animator.
        m_SpriteAnimator = new SpriteAnimator(meshFilter.mesh, 8);
        ResetAnim();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (m_IsGamePaused)
            return;

        // Update the life
        if (m_Life >= 0.0f)
            m_Life -= Time.deltaTime;
        else
        {
            // Destroy() also calls EnemyContro.DestroyCollectable() method.
            Destroy();
        }

        // Update position: move away from the source.
        float distance = Vector3.Distance(transform.position, m_StartPosition);
        // Rises at 1 unit per second until 5 units from the start, so movement stops after about 5
        // seconds, before the 10-second life ends.
        if (distance < MaxDistance)
        {
            float offset = MoveSpeed * Time.deltaTime;
            transform.Translate(Vector3.up * offset, Space.World);
        }

        // Rotate it to be always facing camera
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);

        // Update the texture animation
        m_SpriteAnimator.Update(Time.deltaTime);
	}

    /// <summary>
    /// Resets life to the full MaxLife, so a reused pooled object gets a complete lifetime.
    /// </summary>
    public void Initialize(Vector3 position)
    {
        // Set initial position and reset parameters.
        m_StartPosition = position;
        transform.position = m_StartPosition;
        m_Life = MaxLife;

        // Reset animation 
        ResetAnim();
    }

    public void Destroy()
    {
        // Recycle self on EnemyControl.
        EnemyControl.GetSingleton().DestroyCollectable(gameObject);
    }

    public void OnPauseGame()
    {
        m_IsGamePaused = true;
    }

    public void OnResumeGame()
    {
        m_IsGamePaused = false;
    }

    public void RegisterObject()
    {
        LevelManager.GetSingleton().RegisterPausableObject(this);
    }

    // Private helper for setting idle + time animation sequence.
    private void ResetAnim()
    {
        if(m_SpriteAnimator != null)
        {
            // Plays frames 0 to 15 once, then loops frames 15 to 31, both at 0.04 seconds per
            // frame.
            m_SpriteAnimator.SetAnimation(0, 15, 0.04f, false);
            m_SpriteAnimator.SetNextAnimation(15, 31, 0.04f, true);
        }
    }
}
