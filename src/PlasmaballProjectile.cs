/*
 * Arcing projectile whose blast callback damages each enemy passed to it.
 */
using UnityEngine;

public class PlasmaballProjectile : ProjectileBase {

	protected override void DamageEnemy(IEnemy enemy) {
		enemy.DamageEnemy(m_DamageRate, m_FireClass);
	}
	
}
