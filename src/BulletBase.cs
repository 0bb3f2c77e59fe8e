/*
 * Homing bullet base. Shoot places the bullet and marks it flying, and Update eases it toward the
 * target enemy every frame. Explode deals damage through the subclass and plays the impact
 * animation. When that animation ends, OnAnimationEnd hands the object back to EarthControl with
 * its id. Awake must run before Start and Shoot, because both use the sprite it fetches.
 */
using UnityEngine;

public abstract class BulletBase : MonoBehaviour {

	// information for the bullet
	protected PackedSprite m_Sprite;
	protected IEnemy m_TargetEnemy;
	protected float m_DamageRate;
	protected FireClass m_FireClass;
	protected bool m_IsFlying;
	protected float m_Speed = 0f;
	protected int m_BulletId;

	protected BulletBase() {
	}
	
	protected virtual void Awake() {
		m_Sprite = GetComponent<PackedSprite>();
		m_IsFlying = false;
	}

	protected virtual void Start() {
		// Registered in Start, after Awake has already fetched m_Sprite.
		m_Sprite.SetAnimCompleteDelegate(OnAnimationEnd);
	}
	
	protected virtual void Update() {
		// If Bullet is in the air
		if(m_IsFlying) {
			Vector3 originPos = transform.position;
			Vector3 targetPos = m_TargetEnemy.Position;
			// Lerp clamps its factor to 1, so each frame covers a share of the remaining gap. At
			// speed 20 and 0.016 s that share is 32%, and any frame of 0.05 s or longer lands
			// exactly on the target.
			Vector3 finalPos = Vector3.Lerp(originPos, targetPos, m_Speed * Time.deltaTime);
			
			// Check if it's close enough and damage the enemy
			if(Vector3.Distance(finalPos, targetPos) < 0.1f) {
				Explode();
				
			// Else just move towards it
			} else {
				transform.position = finalPos;
			}
		} else {
			// While the impact animation plays, the bullet stays pinned to the enemy's position.
			transform.position = m_TargetEnemy.Position;
		}
	}
	
	protected virtual void Explode() {
		DamageEnemy();
		m_IsFlying = false;
		m_Sprite.PlayAnim(1);
	}
	
	protected virtual void OnAnimationEnd(SpriteBase sprite) {
		// Only the end of animation 1, the impact, recycles the bullet; the flight animation 0
		// finishing does nothing here.
		if(m_Sprite.CurAnimIndex == 1) {
			EarthControl.GetSingleton().RecycleBullet(gameObject, m_BulletId);
		}
	}
	
	protected abstract void DamageEnemy();
	
	public virtual void Shoot(Vector3 start, IEnemy enemy, float damageRate, FireClass fireClass, int bulletId) {
		transform.position = start;
		
		m_TargetEnemy = enemy;
		m_DamageRate = damageRate;
		m_FireClass = fireClass;
		m_BulletId = bulletId;
		
		m_Sprite.PlayAnim(0);
		m_IsFlying = true;
	}
}
