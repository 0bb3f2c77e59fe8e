/*
 * Sonic ring at speed 40 that damages only its target enemy.
 */
using UnityEngine;

public class SonicRing1 : SonicringBase {

	protected override void Awake() {
		base.Awake();
		m_Speed = 40f;
	}

	protected override void DamageEnemy() {
		m_TargetEnemy.DamageEnemy(m_DamageRate, m_FireClass);
	}
	
}
