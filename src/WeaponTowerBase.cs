using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for towers that shoot enemies: a target behaviour turns the turret onto the enemy, and one
/// weapon behaviour (line fire, bullets, sonic rings or lobbed projectiles) hits it at the tower's
/// rate of fire. Registers itself as pausable on Awake.
/// </summary>
public abstract class WeaponTowerBase : TowerBase, IPausable
{
	// ||||||||||||||||||||||||||||| PROTECTED PROPERTIES ||||||||||||||||||||||||||||
	protected enum WeaponBehaviour { Linefire, Bulletfire, Sonicfire, Projectile };
	protected WeaponBehaviour m_WeaponBehaviour;
	
	// Pool id of the bullet, sonic ring or projectile in EarthControl
	protected int m_ShotId;
	
	protected ITargetBehaviour m_TargetBehaviour;
	protected IEnemy m_TargetEnemy;
	protected bool m_IsShooting;
	
	// Shots start here: the child 'FirePoint', else 'Turret', else the tower itself
	protected Transform m_FirePoint;
	
	protected float m_Attack;
	protected float m_Range;
	protected float m_Rate;
	protected FireClass m_FireClass;
	
	protected float m_AttackDefault;
	protected float m_AttackUpgrade1;
	protected float m_AttackUpgrade2;
	protected float m_RangeDefault;
	protected float m_RangeUpgrade1;
	protected float m_RangeUpgrade2;
	
	// For delaying the next shot
	protected float m_TimeDelay;
	
	protected bool m_IsGamePaused;
	
	/// <summary>
	/// Height of a lobbed shell's path above the line from fire point to landing point.
	/// </summary>
	protected readonly float ProjectilePeak = 2.0f;
	
	
	// Virtual properties
	public virtual bool IsShooting
	{
		get { return m_IsShooting; }
	}
	
	public virtual IEnemy TargetEnemy
	{
		get { return m_TargetEnemy; }
	}
	
	public override float WeaponRange
	{
		get { return m_Range; }
	}
	
	public override float WeaponAttackNormalized
	{
		get
		{
			float max = TowerProperties.GetSingleton()
				.MaximumAttack;
			return m_Attack / max;
		}
	}
	
	public override float WeaponRangeNormalized
	{
		get
		{
			float max = TowerProperties.GetSingleton()
				.MaximumRange;
			return m_Range / max;
		}
	}
	
	public override float WeaponRateNormalized
	{
		get
		{
			float max = TowerProperties.GetSingleton()
				.MaximumRate;
			return m_Rate / max;
		}
	}
	
	public override string WeaponFireClass
	{
		get { return TowerProperties.GetSingleton().GetFireClassString(m_FireClass); }
	}
	
	
	// ||||||||||||||||||||||||||||| PROTECTED ABSTRACT METHODS ||||||||||||||||||||||||||||
	/// <summary>
	/// Sets m_TowerClass and calls one CreateTargetBehaviour and one CreateWeaponBehaviour method.
	/// </summary>
	protected abstract void LoadWeaponData();
	
	
	// ||||||||||||||||||||||||||||| INTERFACE 'ITower' METHODS ||||||||||||||||||||||||||||
	public override void Initialize(Vector3 position, Quaternion orientation, HexagonMap.HexaCell cell)
	{
		base.Initialize(position, orientation, cell);
		
		// Towers are pooled, so a target left from an earlier placement is dropped.
		m_TargetEnemy = null;
		m_IsShooting = false;
		m_TimeDelay = 0.0f;
		
		// The target behaviours take m_UpAxis, which base.Initialize has just set.
		LoadWeaponData();
		
		TowerProperties properties = TowerProperties.GetSingleton();
		m_Cost = properties.GetCost(m_TowerClass);
		m_RecycleValue = properties.GetRecycleValue(m_TowerClass);
		m_AttackDefault = properties.GetAttack(m_TowerClass);
		m_AttackUpgrade1 = properties.GetAttackUpgrade1(m_TowerClass);
		m_AttackUpgrade2 = properties.GetAttackUpgrade2(m_TowerClass);
		m_RangeDefault = properties.GetRange(m_TowerClass);
		m_RangeUpgrade1 = properties.GetRangeUpgrade1(m_TowerClass);
		m_RangeUpgrade2 = properties.GetRangeUpgrade2(m_TowerClass);
		m_Rate = properties.GetRateOfFire(m_TowerClass);
		m_FireClass = properties.GetFireClass(m_TowerClass);
		
		m_Attack = m_AttackDefault;
		m_Range = m_RangeDefault;
	}
	
	/// <summary>
	/// Cycles Level1 to Level2 and anything else to Level1. The tower holds a single upgrade state,
	/// so the range goes back to its default.
	/// </summary>
	public override void UpgradeAttack()
	{
		if (m_TowerUpgrade == TowerUpgrade.Attack_Level1)
		{
			m_TowerUpgrade = TowerUpgrade.Attack_Level2;
			m_Attack = m_AttackUpgrade2;
		}
		else
		{
			m_TowerUpgrade = TowerUpgrade.Attack_Level1;
			m_Attack = m_AttackUpgrade1;
		}
		m_Range = m_RangeDefault;
		
		// Update signal
		DisplayTowerBadge(m_TowerUpgrade);
	}
	
	/// <summary>
	/// Same as UpgradeAttack for the range; the attack goes back to its default.
	/// </summary>
	public override void UpgradeRange()
	{
		if (m_TowerUpgrade == TowerUpgrade.Range_Level1)
		{
			m_TowerUpgrade = TowerUpgrade.Range_Level2;
			m_Range = m_RangeUpgrade2;
		}
		else
		{
			m_TowerUpgrade = TowerUpgrade.Range_Level1;
			m_Range = m_RangeUpgrade1;
		}
		m_Attack = m_AttackDefault;
		
		// Update signal
		DisplayTowerBadge(m_TowerUpgrade);
	}
	
	/// <summary>
	/// Only attack and range levels are accepted; any other value logs and leaves upgrade, attack
	/// and range unchanged.
	/// </summary>
	public override void RestoreUpgrade(TowerUpgrade upgrade)
	{
		switch (upgrade)
		{
		case TowerUpgrade.Attack_Level1:
			m_Attack = m_AttackUpgrade1;
			break;
		case TowerUpgrade.Attack_Level2:
			m_Attack = m_AttackUpgrade2;
			break;
		case TowerUpgrade.Range_Level1:
			m_Range = m_RangeUpgrade1;
			break;
		case TowerUpgrade.Range_Level2:
			m_Range = m_RangeUpgrade2;
			break;
		default:
			Debug.LogWarning("WeaponTowerBase.RestoreUpgrade() "
				+ "Does not support upgrade to: "
				+ upgrade.ToString());
			return;
		}
		
		m_TowerUpgrade = upgrade;
		
		DisplayTowerBadge(upgrade);
	}
	
	
	// ||||||||||||||||||||||||||||| PUBLIC METHODS (target behaviours) ||||||||||||||||||||||||||||
	/// <summary>
	/// Reach is measured from the tower's position.
	/// </summary>
	public virtual bool IsWithinReach(Vector3 position)
	{
		return Vector3.Distance(transform.position, position) <= m_Range;
	}
	
	public virtual void StartShooting()
	{
		m_IsShooting = true;
	}
	
	public virtual void StopShooting()
	{
		m_IsShooting = false;
	}
	
	public virtual void RemoveTarget()
	{
		m_TargetEnemy = null;
	}
	
	public virtual ProjectileData GetProjectileData(Vector3 start, Vector3 end)
	{
		ProjectileData data = new ProjectileData();
		data.Calculate(start, end, m_UpAxis, ProjectilePeak);
		return data;
	}
	
	
	// ||||||||||||||||||||||||||||| INTERFACE 'IPausable' METHODS ||||||||||||||||||||||||||||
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
		LevelManager.GetSingleton()
			.RegisterPausableObject(this);
	}
	
	
	// ||||||||||||||||||||||||||||| UNITY MONOBEHAVIOR METHODS ||||||||||||||||||||||||||||
	protected override void Awake()
	{
		base.Awake();
		
		m_FirePoint = transform.FindChild("FirePoint");
		if (m_FirePoint == null)
			m_FirePoint = transform.FindChild("Turret");
		if (m_FirePoint == null)
			m_FirePoint = transform;
		
		RegisterObject();
	}
	
	protected override void Update()
	{
		// Returning before base.Update keeps the base tower frozen while paused too.
		if (m_IsGamePaused)
			return;
		
		base.Update();
		
		// A target that died or left the range is dropped, also while the turret is still turning.
		if (m_TargetEnemy != null
			&& (!m_TargetEnemy.IsAlive || !IsWithinReach(m_TargetEnemy.Position)))
		{
			RemoveTarget();
			StopShooting();
		}
		
		if (m_TargetEnemy == null)
			FindTarget();
		
		m_TargetBehaviour.Update(Time.deltaTime);
		
		// Fire at the rate of fire, in shots per second. While nothing is shot the delay stays run
		// out, so the first shot at a new target leaves at once.
		if (m_TimeDelay > 0.0f)
			m_TimeDelay -= Time.deltaTime;
		
		if (m_TimeDelay <= 0.0f && m_IsShooting && m_TargetEnemy != null)
		{
			Fire();
			m_TimeDelay += 1.0f / m_Rate;
		}
	}
	
	
	// ||||||||||||||||||||||||||||| PROTECTED METHODS (subclasses) ||||||||||||||||||||||||||||
	/// <summary>
	/// defaultTurretDir is the turret's rest direction in its local space.
	/// </summary>
	protected void CreateTargetBehaviourRotatable(Vector3 defaultTurretDir)
	{
		m_TargetBehaviour = new TargetRotatable(defaultTurretDir, m_UpAxis);
		m_TargetBehaviour.Initialize(this);
	}
	
	protected void CreateTargetBehaviourYawOnly(Vector3 defaultTurretDir)
	{
		m_TargetBehaviour = new TargetYawOnly(defaultTurretDir, m_UpAxis);
		m_TargetBehaviour.Initialize(this);
	}
	
	protected void CreateTargetBehaviourProjectable(Vector3 defaultTurretDir)
	{
		m_TargetBehaviour = new TargetProjectable(defaultTurretDir, m_UpAxis);
		m_TargetBehaviour.Initialize(this);
	}
	
	protected void CreateTargetBehaviourStationary()
	{
		m_TargetBehaviour = new TargetStationary();
		m_TargetBehaviour.Initialize(this);
	}
	
	/// <summary>
	/// Line fire hits at once. The three values (every line-fire tower passes 8, 1 and 0.01) would
	/// only shape how a beam looks; nothing here draws one, so they are not kept.
	/// </summary>
	protected void CreateWeaponBehaviourLinefire(int beamSize, int beamFrames, float beamDelay)
	{
		m_WeaponBehaviour = WeaponBehaviour.Linefire;
	}
	
	protected void CreateWeaponBehaviourBulletfire(int bulletId)
	{
		m_WeaponBehaviour = WeaponBehaviour.Bulletfire;
		m_ShotId = bulletId;
	}
	
	protected void CreateWeaponBehaviourSonicfire(int sonicId)
	{
		m_WeaponBehaviour = WeaponBehaviour.Sonicfire;
		m_ShotId = sonicId;
	}
	
	protected void CreateWeaponBehaviourProjectile(int projectileId)
	{
		m_WeaponBehaviour = WeaponBehaviour.Projectile;
		m_ShotId = projectileId;
	}
	
	
	// ||||||||||||||||||||||||||||| PROTECTED VIRTUAL METHODS ||||||||||||||||||||||||||||
	/// <summary>
	/// Takes the first live enemy within reach, in the order EnemyControl keeps them.
	/// </summary>
	protected virtual void FindTarget()
	{
		List<IEnemy> enemies = EnemyControl.GetSingleton().GetActiveEnemyList();
		foreach (IEnemy enemy in enemies)
		{
			if (enemy.IsAlive && IsWithinReach(enemy.Position))
			{
				// Set before aiming: TargetProjectable starts shooting inside AimAtTarget.
				m_TargetEnemy = enemy;
				m_TargetBehaviour.AimAtTarget(enemy);
				return;
			}
		}
	}
	
	protected virtual void Fire()
	{
		EarthControl earth = EarthControl.GetSingleton();
		Vector3 start = m_FirePoint.position;
		
		switch (m_WeaponBehaviour)
		{
		case WeaponBehaviour.Linefire:
			m_TargetEnemy.DamageEnemy(m_Attack, m_FireClass);
			break;
		case WeaponBehaviour.Bulletfire:
		{
			GameObject shot = earth.SpawnBullet(m_ShotId);
			if (shot != null)
				shot.GetComponent<BulletBase>().Shoot(start, m_TargetEnemy, m_Attack, m_FireClass, m_ShotId);
		}
			break;
		case WeaponBehaviour.Sonicfire:
		{
			GameObject shot = earth.SpawnSonicRing(m_ShotId);
			if (shot != null)
				shot.GetComponent<SonicringBase>().Shoot(start, m_TargetEnemy, m_Attack, m_FireClass, m_ShotId);
		}
			break;
		case WeaponBehaviour.Projectile:
		{
			// The shell lands where the enemy walks to next.
			ProjectileData data = GetProjectileData(start, m_TargetEnemy.NextWaypoint);
			if (!data.HasValidData)
				break;
			
			GameObject shot = earth.SpawnProjectile(m_ShotId);
			if (shot != null)
				shot.GetComponent<ProjectileBase>().Shoot(start, data.InitUpVelocity, data.InitSideVelocity,
					data.TimeOfFlight, data.GravityVec, m_Attack, m_FireClass, OnProjectileExplosionEnd);
			
			// Aim again, so the turret turns toward the next landing point.
			m_TargetBehaviour.AimAtTarget(m_TargetEnemy);
		}
			break;
		}
	}
	
	/// <summary>
	/// Nothing else returns a projectile to its pool.
	/// </summary>
	protected virtual void OnProjectileExplosionEnd(SpriteBase sprite)
	{
		EarthControl.GetSingleton().RecycleProjectile(sprite.gameObject, m_ShotId);
	}
}
