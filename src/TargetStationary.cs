/*
 * Aims without moving anything. AimAtTarget starts shooting at once, and while shooting each
 * Update drops the target and stops when it is null, dead or out of reach.
 */
using UnityEngine;

public class TargetStationary : ITargetBehaviour
{
	private WeaponTowerBase m_Owner;

	public TargetStationary()
	{
	}
	public void Initialize(WeaponTowerBase owner)
	{
		m_Owner = owner;
	}
	public void Update(float deltaTime)
	{
		if (m_Owner.IsShooting)
		{
			FollowTarget();
		}
	}
	public void AimAtTarget(IEnemy enemy)
	{
		m_Owner.StartShooting();
	}
	protected void FollowTarget()
	{
		IEnemy target = m_Owner.TargetEnemy;
		if (target == null || !target.IsAlive || !m_Owner.IsWithinReach(target.Position))
		{
			m_Owner.RemoveTarget();
			m_Owner.StopShooting();
		}
	}
}
