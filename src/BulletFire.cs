/*
 * Homing bullet at speed 20 that damages only its target enemy.
 */
using UnityEngine;

public class BulletFire : BulletBase {
	
	protected override void Awake() {
		base.Awake();
		m_Speed = 20f;
	}
	
	protected override void DamageEnemy() {
		m_TargetEnemy.DamageEnemy(m_DamageRate, m_FireClass);
	}
	
}
