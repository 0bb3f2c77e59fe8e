/*
 * Homing ring. Shoot places it and marks it flying, and Update eases it toward the target enemy
 * while turning it to face the enemy. On contact it damages the target through the subclass and is
 * returned at once to EarthControl with its id. There is no impact animation, and while not flying
 * Update does nothing.
 */
using UnityEngine;

public abstract class SonicringBase : MonoBehaviour {

	// information for the bullet
	protected PackedSprite m_Sprite;
	protected IEnemy m_TargetEnemy;
	protected float m_DamageRate;
	protected FireClass m_FireClass;
	protected float m_Speed = 0f;
	protected bool m_IsFlying;
	/// <summary>
	/// Cached in Awake and used by Shoot and Update, so Awake must run first.
	/// </summary>
	protected Transform m_Transform;
	protected int m_SonicId;

	protected virtual void Awake() {		
		m_Sprite = GetComponent<PackedSprite>();
		m_IsFlying = false;
		m_Transform = transform;
	}
	
	protected virtual void Start() {
	}
	
	protected virtual void Update() {
		// If Bullet is in the air
		if(m_IsFlying) {
			Vector3 originPos = m_Transform.position;
			Vector3 targetPos = m_TargetEnemy.Position;
			Vector3 finalPos = Vector3.Lerp(originPos, targetPos, m_Speed * Time.deltaTime);
			
			// Check if it's close enough and damage the enemy
			if(Vector3.Distance(finalPos, targetPos) < 0.1f) {
				ContactEnemy();
				
			// Else just move towards it
			} else {
				m_Transform.position = finalPos;
				// Faces the enemy only while moving; the contact frame skips the turn.
				m_Transform.LookAt(m_TargetEnemy.Position);
			}
		}
	}
	
	protected virtual void ContactEnemy() {
		DamageEnemy();
		m_IsFlying = false;
		EarthControl.GetSingleton().RecycleSonicRing(gameObject, m_SonicId);
	}
	
	protected abstract void DamageEnemy();
	
	public virtual void Shoot(Vector3 start, IEnemy enemy, float damageRate, FireClass fireClass, int sonicId) {
		m_Transform.position = start;
		
		m_TargetEnemy = enemy;
		m_DamageRate = damageRate;
		m_FireClass = fireClass;
		m_SonicId = sonicId;

		m_IsFlying = true;
	}
}
