/*
 * Arcing area projectile. Shoot stores a launch origin, initial up and side velocities, flight
 * time, gravity and damage data, then Update moves the object along a ballistic path until the
 * flight time runs out. Explode then plays the blast animation and sound and asks EnemyControl to
 * damage enemies within DamageRange, routing hits through the subclass's DamageEnemy. The object
 * registers with LevelManager in Awake so pause and resume calls reach it. Shoot resets the timer
 * and flag, so one instance can be fired again.
 */
using UnityEngine;

public abstract class ProjectileBase : MonoBehaviour, IPausable {

	// Members related to bullets rendering and motions
	protected PackedSprite m_Sprite;
	protected bool m_IsExploded;
	protected float m_Time;
	protected float m_TimeOfFlight;
	protected Vector3 m_InitUp;
	protected Vector3 m_InitSide;
	protected Vector3 m_BasePosition;
	protected Vector3 m_GravityVec;
	protected float m_DamageRate;
	protected FireClass m_FireClass;
	/// <summary>
	/// Caller-supplied callback, attached to the sprite only when the explosion starts, so the
	/// shooter learns when the blast animation is over.
	/// </summary>
	protected SpriteBase.AnimCompleteDelegate OnExplosionEnd;
	protected AudioSource m_AudioExplode;
	protected AudioSource m_AudioShoot;
	
	// Public data members to handle behaviour of bullets
	public float DamageRange;
	
	protected bool m_IsGamePaused;			// handling paused game
	
	protected ProjectileBase() {
	}
	
	protected virtual void Awake() {
		// Handle bullet's sprite (explosion animation)
		m_Sprite = GetComponent<PackedSprite>();
		
		// Get launch / shoot sound
		GameObject audioDummy = transform.FindChild("AudioShoot").gameObject;
		m_AudioShoot = audioDummy.GetComponent<AudioSource>();
		if(m_AudioShoot == null) {
			Debug.LogError("ProjectileBase.Awake() Cannot find AudioSource component for 'AudioShoot'.");
		}
		
		m_AudioExplode = transform.FindChild("AudioExplode").gameObject.GetComponent<AudioSource>();
		if(m_AudioExplode == null) {
			Debug.LogError("ProjectileBase.Awake() Cannot find AudioSource component for 'AudioExplode'.");
		}
		
		// Initialize flags
		m_IsExploded = false;		

		// Registers once per instance at Awake, so pausing applies from the first shot onward.
		RegisterObject();
	}
	
	protected virtual void Start() {
	}
	
	protected virtual void Update() {
		
		// While paused, m_Time does not advance, so on resume the arc continues from the same
		// point.
		if(m_IsGamePaused) {
			return;
		}
		
		// Update movement if not exploded
		if(!m_IsExploded) {
			// Basic projectile motion
			m_Time += Time.deltaTime;
			Vector3 xComp = m_InitSide * m_Time;
			// Position is side*t + up*t - 0.5*g*t^2 from the base. With up (0,10,0) and gravity
			// (0,10,0), the height is 5 at t=1 and back to 0 at t=2.
			Vector3 yComp = m_InitUp * m_Time - 0.5f * m_GravityVec * m_Time  * m_Time;
			Vector3 relativePos = xComp + yComp;
			transform.position = m_BasePosition + relativePos;
			
			// Check ending condition
			if(m_Time >= m_TimeOfFlight) {
				Explode();
			}
		}
	}

	protected virtual void Explode() {
		m_IsExploded = true;
		m_Sprite.PlayAnim(1);
		m_Sprite.SetAnimCompleteDelegate(OnExplosionEnd);
		// Damage is centred on the projectile's position at the moment it explodes.
		EnemyControl.GetSingleton().DamageEnemiesInRange(transform.position, DamageRange, DamageEnemy);
		m_AudioExplode.Play();
	}

	// Needed so derived classes can damage enemies as they choose
	protected abstract void DamageEnemy(IEnemy enemy);
	
	public virtual void Shoot(Vector3 basePosition, Vector3 upVector, Vector3 sideVector, float flightTime, Vector3 gravityVec, float damageRate, FireClass fireClass, SpriteBase.AnimCompleteDelegate onExplosionEnd) {
		// Get data
		m_BasePosition = basePosition;
		m_InitUp = upVector;
		m_InitSide = sideVector;
		m_TimeOfFlight = flightTime;
		m_GravityVec = gravityVec;
		m_DamageRate = damageRate;
		m_FireClass = fireClass;
		OnExplosionEnd = onExplosionEnd;
		
		// Handle internal variables
		m_Time = 0;
		m_IsExploded = false;
		
		// Play sprites
		m_Sprite.PlayAnim(0);
		m_AudioShoot.Play();
	}
	
	public void OnPauseGame() {
		m_IsGamePaused = true;
	}

	public void OnResumeGame() {
		m_IsGamePaused = false;
	}

	public void RegisterObject() {
		LevelManager.GetSingleton().RegisterPausableObject(this);
	}
}
