/*
 * Homing bullet at speed 30 that damages only its target enemy.
 */
using UnityEngine;

public class BulletFlameburst : BulletBase {

	protected override void Awake() {
		base.Awake();
		m_Speed = 30f;
	}
	
	protected override void DamageEnemy() {
		m_TargetEnemy.DamageEnemy(m_DamageRate, m_FireClass);
	}
	
}
