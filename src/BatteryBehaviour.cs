/*
 * Builds and drives the visuals and sound of one battery object: three energy-shield child meshes,
 * the battery mesh's clip animation, and two sprite-animated parts of that mesh. Awake finds these
 * children, wraps each in an animator, starts the audio and registers with the level manager for
 * pause events. After that, an outside controller calls the shield and battery setters to show a
 * state. Only the currently selected shield is advanced each frame, and that stops while the game
 * is paused.
 */
using UnityEngine;

/// <summary>
/// The main Mesh defines all states of the battery in his animation ('Animation.animations').
/// The yellow and red bars are syncronized with the green bar because the animation event to change the mesh material can be only attached
/// to the main mesh.
/// However, we need 'SpriteAnimator' to animate the other meshes.
/// 
/// The mesh is not only animation but also audio and shield animation. 
/// It has a responsibility to change all of its member objects states.
/// </summary>
public class BatteryBehaviour : MonoBehaviour, IPausable
{
    private EnergyShield m_ShieldHigh;
    private EnergyShield m_ShieldModerate;
    private EnergyShield m_ShieldLow;
    /// <summary>
    /// Null when no shield is shown, which is why Update checks it before advancing.
    /// </summary>
    private EnergyShield m_CurrentShield;

    private Animation m_BatteryAnimation;
    private SpriteAnimator m_SpriteBatteryFrame;
    private SpriteAnimator m_SpriteBatteryCylinder;

    private AudioSource m_AudioSource;

    /// <summary>
    /// Set by OnPauseGame and cleared by OnResumeGame; while true, Update does not advance the
    /// shield animation.
    /// </summary>
    private bool m_IsGamePaused;

    private void Awake()
    {
        GameObject obj = transform.FindChild("EnergyShieldHigh").gameObject;
        if (obj != null) {
            MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
            // Each shield gets its own SpriteAnimator built on the child's mesh with size 4.
            m_ShieldHigh = new EnergyShield(obj, meshFilter.mesh, 4);
        }
        obj = transform.FindChild("EnergyShieldModerate").gameObject;
        if (obj != null) {
            MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
            m_ShieldModerate = new EnergyShield(obj, meshFilter.mesh, 4);
        }
        obj = transform.FindChild("EnergyShieldLow").gameObject;
        if (obj != null) {
            MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
            m_ShieldLow = new EnergyShield(obj, meshFilter.mesh, 4);
        }
        obj = transform.FindChild("BatteryMesh").gameObject;
        if (obj != null) {
            m_BatteryAnimation = obj.GetComponent<Animation>();
            GameObject frame = obj.transform.FindChild("battery_base004").gameObject;
            if (frame != null) {
                MeshFilter meshFilter = frame.GetComponent<MeshFilter>();
                m_SpriteBatteryFrame = new SpriteAnimator(meshFilter.mesh, 2);
            }
            GameObject cylinder = obj.transform.FindChild("battery_storage004").gameObject;
            if (cylinder != null) {
                MeshFilter meshFilter = cylinder.GetComponent<MeshFilter>();
                m_SpriteBatteryCylinder = new SpriteAnimator(meshFilter.mesh, 2);
            }
        }

        // If the AudioSource is missing, Awake only logs a warning and playback never starts.
        m_AudioSource = GetComponent<AudioSource>();
        if (m_AudioSource == null) {
            Debug.LogWarning("BatteryBehaviour.Awake() Cannot find component 'AudioSource'");
        }
        else {
            m_AudioSource.Play();
        }

        // Runs in Awake, so the LevelManager singleton must already exist when this object is
        // instantiated.
        RegisterObject();        
    }

    private void Start()
    {
    }

    /// <summary>
    /// Only the current shield is updated; the other two are inactive, and EnergyShield.Update also
    /// skips inactive objects.
    /// </summary>
    private void Update()
    {
        if (m_IsGamePaused) {
            return;
        }
        if (m_CurrentShield != null) {
            m_CurrentShield.Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// Each shield setter activates one shield and deactivates the other two, so at most one is
    /// visible; all three shields must have been found in Awake.
    /// </summary>
    public void SetEnergyShieldHigh()
    {
        m_ShieldHigh.Enable();
        m_ShieldModerate.Disable();
        m_ShieldLow.Disable();
        m_CurrentShield = m_ShieldHigh;
    }

    public void SetEnergyShieldModerate()
    {
        m_ShieldModerate.Enable();
        m_ShieldHigh.Disable();
        m_ShieldLow.Disable();
        m_CurrentShield = m_ShieldModerate;
    }

    public void SetEnergyShieldLow()
    {
        m_ShieldLow.Enable();
        m_ShieldHigh.Disable();
        m_ShieldModerate.Disable();
        m_CurrentShield = m_ShieldLow;
    }

    public void SetEnergyShieldDie()
    {
        m_ShieldHigh.Disable();
        m_ShieldModerate.Disable();
        m_ShieldLow.Disable();
        m_CurrentShield = null;
    }

    public void SetBatteryHigh()
    {
        // The string passed to CrossFade must match a clip name on the battery mesh's Animation;
        // the cylinder and frame animators always get the same index, 0 for high up to 3 for die,
        // so they stay in step.
        m_BatteryAnimation.CrossFade("high");
        m_SpriteBatteryCylinder.SetAnimation(0, 0, 0, false);
        m_SpriteBatteryFrame.SetAnimation(0, 0, 0, false);
    }

    public void SetBatteryModerate()
    {
        m_BatteryAnimation.CrossFade("moderate");
        m_SpriteBatteryCylinder.SetAnimation(1, 1, 0, false);
        m_SpriteBatteryFrame.SetAnimation(1, 1, 0, false);
    }

    public void SetBatteryLow()
    {
        m_BatteryAnimation.CrossFade("weak");
        m_SpriteBatteryCylinder.SetAnimation(2, 2, 0, false);
        m_SpriteBatteryFrame.SetAnimation(2, 2, 0, false);
    }

    public void SetBatteryDie()
    {
        m_BatteryAnimation.CrossFade("die");
        m_SpriteBatteryCylinder.SetAnimation(3, 3, 0, false);
        m_SpriteBatteryFrame.SetAnimation(3, 3, 0, false);
        // Dying also stops the audio that Awake started.
        m_AudioSource.Stop();
    }
    
    /// <summary>
    /// IPausable
    /// </summary>
    public void OnPauseGame()
    {
        // Setting every AnimationState speed to 0 freezes the clip in mid crossfade; OnResumeGame
        // sets the speed back to 1.
        m_IsGamePaused = true;
        if (m_BatteryAnimation != null) {
            foreach (AnimationState anim in m_BatteryAnimation) {
                anim.speed = 0f;
            }
        }
    }

    public void OnResumeGame()
    {
        m_IsGamePaused = false;
        if (m_BatteryAnimation != null) {
            foreach (AnimationState anim in m_BatteryAnimation) {
                anim.speed = 1f;
            }
        }
    }

    public void RegisterObject()
    {
        LevelManager.GetSingleton().RegisterPausableObject(this);
    }


    /// <summary>
    /// Pairs a shield GameObject with its SpriteAnimator so that the active flag and the animation
    /// are switched together.
    /// </summary>
    private class EnergyShield
    {
        private GameObject m_GameObject;
        private SpriteAnimator m_ShieldAnimator;

        public EnergyShield(GameObject gameObject, Mesh mesh, int size)
        {
            m_GameObject = gameObject;
            m_ShieldAnimator = new SpriteAnimator(mesh, size);
        }

        public void Update(float deltaTime)
        {
            if (m_GameObject.active) {
                m_ShieldAnimator.Update(deltaTime);
            }            
        }

        public void Enable()
        {
            m_GameObject.active = true;
            // Called on every Enable, so each re-enable sets the animator again with these
            // arguments.
            m_ShieldAnimator.SetAnimation(0, 15, 0.09f, true);
        }

        public void Disable()
        {
            m_GameObject.active = false;
        }
    }
}
