/*
 * Drives one enemy through a per-frame state machine. Initialize builds an offset copy of a ground
 * path, and Update dispatches on m_CurrentState to walk the waypoints, detour to an adjacent
 * unattacked generator and hit it, return to the path, or follow an attack path to the battery and
 * hit it once per second. Every state moves through MoveStep, and a state advances only when the
 * position exactly equals the segment end. Damage either slows the enemy or drains life; a dead
 * enemy waits DyingDelay seconds, then deactivates and spawns effects. The persistent properties
 * and the Restore methods let a saved enemy resume mid-state.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class EnemyBase : MonoBehaviour, IPausable, IEnemy
{
	/// <summary>
	/// Local forward axis; MoveStep rotates it by the transform's rotation to get m_Direction.
	/// </summary>
	readonly Vector3 FrontDirection = new Vector3(1, 0, 0);
	readonly float DyingDelay = 0.5f;
	
	/// <summary>
	/// Interpolation parameter for the current segment, grown by deltaTime * m_MoveSpeed. A segment
	/// takes 1 / speed seconds whatever its length, e.g. speed 2 gives 0.5 s.
	/// </summary>
	protected float m_Dt;
	protected int m_WaypointIndex;
	protected List<Vector3> m_MovePath = new List<Vector3>();
	protected Vector3 m_Direction;
	protected float m_Life;
	protected bool m_HasCollectable;
	protected EnemyState m_CurrentState;
	protected Vector3 m_TransitionStart;
	protected Vector3 m_TransitionEnd; 
	protected float m_AttackDelay;
	protected GeneratorTowerBase m_Generator;
	protected bool m_IsAlive;
	protected float m_DyingDelay;
	protected List<Vector3> m_AttackPath;
	protected int m_AttackPathIndex;
	protected float m_OffsetY;

	
	// Used in serialization
	protected int m_ClassId;
	protected float m_Attack;
	protected float m_Armor;
	protected float m_MoveSpeed;
	protected FireClass m_FireProtection;
	protected int m_PathIndex;
	protected Vector2 m_PathOffset;
	protected AudioSource m_SoundAttack;
	protected Animation m_Animation;
	protected bool m_IsSlowed;
	protected float m_TimeSlowed;
	protected GameObject m_HaloObject;
	protected bool m_IsGamePaused;
		
	#region IEnemy
	
	public Vector3 Position { get { return transform.position; } }
	public Quaternion Rotation { get { return transform.rotation; } }
	public Vector3 Direction { get { return m_Direction; } }
	public float Speed { get { return m_MoveSpeed; } }
	public bool IsAlive { get { return m_IsAlive; } }
	public float Health { get { return m_Life; } }
	public FireClass FireProtection { get { return m_FireProtection; } }
	public EnemyState ActionState { get { return m_CurrentState; } }
	
	#endregion
	
	#region IPersistent
	
	public float Life { get { return m_Life; } }
	public int WaypointIndex { get { return m_WaypointIndex; } }
	public int PathIndex { get { return m_PathIndex; } }
	public Vector2 PathOffset { get { return m_PathOffset; } }
	public bool HasCollectable { get { return m_HasCollectable; } }
	public int EnemyClass { get { return m_ClassId; } }
	public float DeltaT  { get { return m_Dt; } }
	/// <summary>
	/// Returns (-1,-1) with no generator, otherwise the generator cell's latitude and longitude,
	/// which RestoreAttributes passes back to GetGeneratorObjectByIndex.
	/// </summary>
	public Vector2 AttackingTowerIndex
	{
		get
		{
			Vector2 idx = new Vector2(-1, -1);
			if(m_Generator != null) {
				HexagonMap.HexaCell c = m_Generator.Cell;
				idx = new Vector2(c.Latitude, c.Longitude);
			}
			return idx;
		}
	}
	public int AttackPathIndex { get { return m_AttackPathIndex; } }
	public Vector3 AttackPathStart
	{
		get {
			Vector3 val;
			if(m_AttackPath != null && m_AttackPath.Count > 0)
				val = m_AttackPath[0];
			else
				val = Vector3.zero;
			return val;
		}
	}
	public GameObject GameObj { get { return this.gameObject; } }
	/// <summary>
	/// At the last waypoint this falls back to the current position.
	/// </summary>
	public Vector3 NextWaypoint { get { int nextIdx = m_WaypointIndex + 1; return (nextIdx < m_MovePath.Count) ? m_MovePath[nextIdx] : this.Position; } }
	
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Each path point is pushed away from the map center by offset.x, then raised by offset.y in
	/// world Y. For example, (10,0,0) with center at the origin and offset (1,0.5) becomes
	/// (11,0.5,0). The path must be non-empty because m_MovePath[0] is read, and m_ClassId must be
	/// set beforehand for the stat lookup.
	/// </summary>
	public virtual void Initialize(List<Vector3> path, Vector2 offset, bool hasCollectable, int pathIndex, bool changeOffset)
	{
		Vector3 center = EarthControl.GetSingleton().GetMapCenter();
		foreach(Vector3 p in path)
		{
			Vector3 v = p - center;
			v.Normalize();
			Vector3 moveTo = p + (v * offset.x);
			moveTo = new Vector3(moveTo.x, moveTo.y+offset.y, moveTo.z);
			m_MovePath.Add(moveTo);
		}
	
	
		gameObject.transform.position = m_MovePath[0];
		m_Dt = 0;
		m_WaypointIndex = 0;
		m_HasCollectable = hasCollectable;
		m_CurrentState = EnemyState.Walking;
		m_Generator = null;
		m_IsAlive = true;
		m_DyingDelay = DyingDelay;
		// Life always starts at 10, so armor and fire protection alone decide how much punishment
		// a class takes.
		m_Life = 10;
		m_IsSlowed = false;
		m_TimeSlowed = 0.0f;
		m_HaloObject = null;
		m_PathIndex = pathIndex;
		m_PathOffset = offset;
		
		// With an out-of-range class id only an error is logged, and attack, armor, speed and
		// protection keep whatever values they held.
		if(m_ClassId >= 0 && m_ClassId < EnemyProperties.GetSingleton().NumEnemyClasses)
		{
			m_Attack = EnemyProperties.GetSingleton().GetAttack(m_ClassId);
		 	m_Armor = EnemyProperties.GetSingleton().GetArmor(m_ClassId);
		 	m_MoveSpeed = EnemyProperties.GetSingleton().GetSpeed(m_ClassId);
		 	m_FireProtection = EnemyProperties.GetSingleton().GetFireProtection(m_ClassId);
		}
		else
		{
			Debug.LogError("EnemyBase.Initialize() Incorrect enemy class id: "+m_ClassId);
		}
		
		// A missing child only warns; every sound call checks m_SoundAttack for null.
		Transform attackSoundTransform = transform.FindChild("SoundAttack");
		GameObject attackSoundObject = (attackSoundTransform != null) ? attackSoundTransform.gameObject : null;
		if(attackSoundObject != null)
		{	
			m_SoundAttack = attackSoundObject.GetComponent<AudioSource>();
		}
		else
		{
			Debug.LogWarning("EnemyBase.Initialize() cannot find GameObject 'SoundAttack'.");
		}
	}
	
	/// <summary>
	/// Dead enemies ignore hits. For Immobilize the hit is a slow duration in seconds, not damage.
	/// </summary>
	public virtual void DamageEnemy(float hit, FireClass fire_class)
	{
		if(m_IsAlive)
		{
			if(fire_class == FireClass.Immobilize)
			{
				SlowEnemy(hit);
			}
			else
			{
				HurtEnemy(hit, fire_class);
			}
		}
	}
	
	/// <summary>
	/// Re-marks the generator as attacked so other enemies skip it. Attack states restart the
	/// attack animation, but the sound is not restarted here.
	/// </summary>
	public virtual void RestoreAttributes(Vector3 position, Quaternion rotation, EnemyState state, float life, int waypointIndex, float deltaT, Vector2 attackIndex)
	{
        transform.position = position;
        transform.rotation = rotation;
		m_CurrentState = state;
		m_Life = life;
		m_WaypointIndex = waypointIndex;
		m_Dt = deltaT;
		
		GameObject generatorObj = EarthControl.GetSingleton().GetGeneratorObjectByIndex(attackIndex);
		if(generatorObj != null)
		{
			m_Generator = generatorObj.GetComponent(typeof(GeneratorTowerBase)) as GeneratorTowerBase;
			m_Generator.IsAttacked = true;
		}	
		
		if(m_CurrentState == EnemyState.AttackGen || m_CurrentState == EnemyState.AttackBattery)
		{
			FadetoAnimAttack();	
		}
	}

	/// <summary>
	/// Rebuilds the attack path from the saved start and m_PathIndex, so Initialize must already
	/// have set the path index, then reapplies the height offset.
	/// </summary>
	public virtual void RestoreAttackAttributes(int attackPathIndex, Vector3 attackPathStart)
	{
		m_AttackPathIndex = attackPathIndex;
		m_AttackPath = ResourceControl.GetSingleton().GetPathToAttackPoint(attackPathStart, m_PathIndex);
		LevelPathHeight(m_AttackPath);
	}
	#endregion
	
	#region IPausable	

	public void OnPauseGame()
	{
		m_IsGamePaused = true;
		
		// pause animation
		if(m_Animation != null)
		{	
			// Setting every AnimationState's speed to 0 freezes playback without changing the
			// current clip.
			foreach(AnimationState state in m_Animation)
			{
				state.speed = 0;
			}
		}
		
		// Pause attack sound
		if(m_SoundAttack != null && m_SoundAttack.isPlaying)
		{
			m_SoundAttack.Pause();
		}
	}

	public void OnResumeGame()
	{
		m_IsGamePaused = false;
		// resume animation
		if(m_Animation != null)
		{	
			foreach(AnimationState state in m_Animation)
			{
				state.speed = 1;
			}
		}
		
		// resume attack sound
		if(m_SoundAttack != null)
		{
			if(m_CurrentState == EnemyState.AttackGen || m_CurrentState == EnemyState.AttackBattery)
			{
				m_SoundAttack.Play();
			}
		}
	}		
	#endregion
	
	#region MonoBehaviour_Messages
	
	public void RegisterObject()
	{
		LevelManager.GetSingleton().RegisterPausableObject( this );
	}
	
	protected virtual void DeactivateEnemy()
	{
		m_MovePath.Clear();	
	}
	
	protected virtual void Awake()
	{
		RegisterObject();
	}

	// Use this for initialization
	protected virtual void Start()
	{
	}
	
	// Update is called once per frame
	protected virtual void Update()
	{
		// While paused, neither the state machine nor the slow timer nor the dying countdown
		// advances.
		if(m_IsGamePaused)
			return;

		if(m_IsAlive)
		{
			switch(m_CurrentState)
			{
			case EnemyState.Walking:
			{
				UpdateWalking();
				break;
			}
			case EnemyState.GotoAttackGen:
			{
				UpdateGotoAttackGen();
				break;
			}
			case EnemyState.ReturntoWalk:
			{
				UpdateReturntoWalk();
				break;
			}
			case EnemyState.AttackGen:
			{
				UpdateAttacking();
				break;
			}
			case EnemyState.GotoAttackBattery:
			{
				UpdateGotoAttackBattery();
				break;
			}
			case EnemyState.AttackBattery:
			{
				UpdateAttackBattery();
				break;
			}
			}
			
			// Free the enemy from the slow spell
			if(m_IsSlowed)
			{
				// Once the slow timer drops below zero, speed is reloaded from the class table and
				// the halo is released.
				if(m_TimeSlowed >= 0.0f)
				{
					m_TimeSlowed-=Time.deltaTime;
				}
				else
				{
					m_MoveSpeed = EnemyProperties.GetSingleton().GetSpeed(m_ClassId);
					DestroyHalo();
					m_IsSlowed = false;
				}
			}
		}
		else
		{
			// When the countdown runs out, the enemy deactivates, spawns the vaporize effect and,
			// if flagged, a collectable.
			if(m_DyingDelay >= 0.0f)
			{
				m_DyingDelay-=Time.deltaTime;
			}
			else
			{
				DeactivateEnemy();
				EnemyControl.GetSingleton().SpawnVaporize(transform.position);
				if(m_HasCollectable)
				{
					EnemyControl.GetSingleton().SpawnCollectable(transform.position);
				}
				DestroyHalo();
			}
		}
	}
	#endregion

	/// <summary>
	/// Position is lerped, clamped to 0..1, and the heading turns toward the horizontal segment
	/// direction by the fraction delta of the remaining angle. For example, 90 degrees off at delta
	/// 0.25 turns 22.5 degrees. m_Direction is read before the turn, so it lags by one call.
	/// </summary>
	protected void MoveStep(Vector3 start, Vector3 end, float delta)
	{
		this.transform.position = Vector3.Lerp(start, end, delta);

		// Process world rotation
		m_Direction = transform.rotation * FrontDirection;
		
		Vector3 currentDir = new Vector3(m_Direction.x, 0, m_Direction.z);		
		Vector3 targetDir = end - start;
		targetDir.Normalize();
		targetDir = new Vector3(targetDir.x, 0, targetDir.z);
		
		var angle = Vector3.Angle(currentDir, targetDir);		
		if(angle > 0)
		{
			var axis = Vector3.Cross(currentDir, targetDir); // ortagonal vector		
			var newAngle = Mathf.Lerp(0, angle, delta);
			transform.Rotate(axis, newAngle);
		}
	}
		
	/// <summary>
	/// The exact position == end test works because Lerp returns end once m_Dt reaches 1. On the
	/// last segment end equals start, so arrival happens immediately.
	/// </summary>
	protected virtual void UpdateWalking()
	{
		m_Dt += Time.deltaTime * m_MoveSpeed;
		if(m_MovePath.Count > 0)
		{
			Vector3 start = m_MovePath[m_WaypointIndex];
			Vector3 end = start;
			int nextIdx = m_WaypointIndex+1;
			if(nextIdx < m_MovePath.Count)
				end = m_MovePath[nextIdx];
			
			MoveStep(start, end, m_Dt);	
		
			if(gameObject.transform.position == end)
			{
				m_WaypointIndex++;
				m_Dt = 0.0f;
				
				// If last waypoint reached - we're entering the red zone
				if(m_WaypointIndex >= m_MovePath.Count-1)
				{
					// With 5 waypoints, reaching index 4 leaves the path and starts the attack
					// path toward the battery.
					m_Dt = 0.0f;
					m_AttackPathIndex = 0;
					m_AttackPath = ResourceControl.GetSingleton().GetPathToAttackPoint(gameObject.transform.position, m_PathIndex); 
					LevelPathHeight(m_AttackPath);
					m_CurrentState = EnemyState.GotoAttackBattery;
				}
			
				// Check if we ran into a generator
				GameObject generator = null;
				// Uses the ground position, with the path offset removed. This check runs on every
				// waypoint arrival, even right after the switch to GotoAttackBattery, in which
				// case a generator detour overrides it.
				if(EarthControl.GetSingleton().IsAdjacentToGenerator(GetGroundPosition(gameObject.transform.position),  out generator))
				{
					GeneratorTowerBase gen = generator.GetComponent(typeof(GeneratorTowerBase)) as GeneratorTowerBase;
					if(gen != null)
					{
						if(!gen.IsAttacked)
						{
							// Run transition and attack	
							m_TransitionStart = gameObject.transform.position;
							// The stop point lies 2.5 units from the generator's center, raised
							// m_OffsetY along the generator's local up, toward the enemy. With the
							// center at the origin and the enemy at (10,0,0), the stop point is
							// (2.5,0,0).
							Vector3 localOffset = new Vector3(0,m_OffsetY,0);
							localOffset = gen.transform.rotation * localOffset;
							Vector3 centerPosition = gen.transform.position + localOffset;
							Vector3 toCenter = m_TransitionStart - centerPosition;
							toCenter.Normalize();
							m_TransitionEnd = centerPosition + (toCenter * 2.5f);							
							m_Dt = 0.0f;
							// Flagging the generator means only one enemy detours to it at a time.
							gen.IsAttacked = true;
							m_CurrentState = EnemyState.GotoAttackGen;
							m_Generator = gen;
							// Zero delay makes the first hit land on arrival.
							m_AttackDelay = 0.0f;
						}
					}
				}		
			}
		}
		else
		{
			Debug.LogError("EnemyBase.UpdateWalking() : Object is not initialized properly. Make sure this object is created from an ObjectPool.");
		}
	}
	
	protected virtual void UpdateGotoAttackGen()
	{
		m_Dt += Time.deltaTime * m_MoveSpeed;

        MoveStep(m_TransitionStart, m_TransitionEnd, m_Dt);
		
		if(gameObject.transform.position == m_TransitionEnd)
		{
			m_CurrentState = EnemyState.AttackGen;
			FadetoAnimAttack();
			PlayAttackSound();
		}
	}	
	
	protected virtual void UpdateGotoAttackBattery()
	{
		m_Dt += Time.deltaTime *  m_MoveSpeed;
		// Reads index + 1, so the attack path needs at least two points.
		if(m_AttackPath.Count > 0)
		{
			Vector3 start = m_AttackPath[m_AttackPathIndex];
			Vector3 end = m_AttackPath[m_AttackPathIndex+1];
			
            MoveStep(start, end, m_Dt);
			
			if(gameObject.transform.position == end)
			{
				m_AttackPathIndex++;
				m_Dt = 0.0f;
				if(m_AttackPathIndex >= m_AttackPath.Count-1)
				{
					m_CurrentState = EnemyState.AttackBattery;
					FadetoAnimAttack();
					PlayAttackSound();
				}
			}
		}
	}	

   	protected virtual void UpdateReturntoWalk()
	{
        m_Dt += Time.deltaTime *  m_MoveSpeed;
        MoveStep(m_TransitionStart, m_TransitionEnd, m_Dt);
        if(gameObject.transform.position == m_TransitionEnd)
		{
			m_Dt = 0.0f;
            m_CurrentState = EnemyState.Walking;
		}
	}	
	
	/// <summary>
	/// Deals m_Attack once per second. When the generator is destroyed, the enemy walks from here
	/// to the next waypoint via ReturntoWalk.
	/// </summary>
	protected virtual void UpdateAttacking()
	{
		if(m_Generator != null)
		{
			if(m_AttackDelay > 0)
			{
				m_AttackDelay-=Time.deltaTime;
			}
			else
			{
				m_Generator.DamageGenerator(m_Attack);
				m_AttackDelay = 1.0f;
			}
			if(m_Generator.IsDestroyed)
			{
				m_Generator = null;
	            m_TransitionStart = gameObject.transform.position;
                m_TransitionEnd = IncrementWayPoint();
				m_Dt = 0.0f;
                m_CurrentState = EnemyState.ReturntoWalk;
				FadetoAnimWalk();
				StopAttackSound();
			}
		}
	}
	
	/// <summary>
	/// The battery is hit once per second indefinitely; this state has no exit.
	/// </summary>
	protected virtual void UpdateAttackBattery()
	{
		if(m_AttackDelay > 0)
		{
			m_AttackDelay-=Time.deltaTime;
		}
		else
		{
			ResourceControl.GetSingleton().DamageBattery();
			m_AttackDelay = 1.0f;
		}
	}
	
	/// <summary>
	/// Index 0 is left unchanged; only the later points are raised by m_OffsetY. AttackPathStart
	/// saves that unraised first point.
	/// </summary>
	protected virtual void LevelPathHeight(List<Vector3> path)
	{
		for(int j = 1; j < path.Count; ++j)
		{
			Vector3 v = path[j];
			path[j] = new Vector3(v.x, v.y+m_OffsetY, v.z);
		}
	}
	
	protected virtual void PlayAttackSound()
	{		
		if(m_SoundAttack != null)
		{
			m_SoundAttack.Play();
		}
	}
	
	protected virtual void StopAttackSound()
	{
		if(m_SoundAttack != null)
		{
			m_SoundAttack.Stop();
		}
	}
	
	protected virtual void HurtEnemy(float hit, FireClass fire_class)
	{
		// Damage is hit / armor, quartered when the fire class matches the protection. For
		// example, hit 8 with armor 2 deals 4, or 1 when matching. Death needs life strictly below
		// zero, so exactly 0 survives.
		float damage = hit * (1/m_Armor);
		if(m_FireProtection == fire_class)
		{
			damage = damage/4;
		}
		
		m_Life-=damage;
		
		if(m_Life < 0)
		{
			if(m_Generator != null)
			{
				// Releases the generator so another enemy can attack it.
				m_Generator.IsAttacked = false;
			}
			if(m_HaloObject != null)
			{
				DestroyHalo();
			}
			m_IsAlive = false;
			StopAnim();
		}
	}
	
	/// <summary>
	/// Apply slow spell
	/// </summary>
	protected virtual void SlowEnemy(float hit)
	{
		if(!m_IsSlowed)
		{
			// A slow while already slowed is ignored and does not extend the timer.
			m_MoveSpeed = 0.2f;
			m_TimeSlowed = hit;
			CreateHalo();
			m_IsSlowed = true;
		}
	}
	
	protected virtual void CreateHalo()
	{
		if(m_HaloObject == null)
		{
			// Parenting makes the halo follow the enemy until DestroyHalo detaches it.
			m_HaloObject = EnemyControl.GetSingleton().GetHaloObject();
			m_HaloObject.transform.position = transform.position;
			m_HaloObject.transform.parent = transform;
		}
	}
	
	protected virtual void DestroyHalo()
	{
		if(m_HaloObject != null)
		{
			m_HaloObject.transform.parent = null;
			EnemyControl.GetSingleton().DestroyHaloObject(m_HaloObject);
			m_HaloObject = null;
		}
	}	
	
    /// <summary>
    /// Clamps to the last index; with 5 waypoints, index 4 stays 4 and returns the final point.
    /// </summary>
    protected Vector3 IncrementWayPoint()
	{
		int size = m_MovePath.Count;
		m_WaypointIndex++;
		if (m_WaypointIndex >= size)
            m_WaypointIndex = size - 1;
        
		return m_MovePath[m_WaypointIndex];
	}
	
	/// <summary>
	/// Reverses Initialize's offset, moving inward by m_PathOffset.x and down by m_PathOffset.y, to
	/// test generator adjacency at ground level.
	/// </summary>
	protected Vector3 GetGroundPosition(Vector3 _position)
	{
		Vector3 center = EarthControl.GetSingleton().GetMapCenter();
		Vector3 outward =  _position - center;
		outward.Normalize();
		Vector3 val = _position - (outward * m_PathOffset.x);
		val = new Vector3(val.x, val.y-m_PathOffset.y, val.z);
		
		return val;
	}		
    		
	// Abstarct methods
	protected abstract void FadetoAnimWalk();
	/// <summary>
	/// Subclasses supply the animation transitions that the states trigger.
	/// </summary>
	protected abstract void FadetoAnimAttack();
	protected abstract void StopAnim();
}
