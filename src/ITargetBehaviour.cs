using UnityEngine;

/// <summary>
/// How a weapon tower turns toward its target before it shoots.
/// </summary>
public interface ITargetBehaviour
{
	void Initialize(WeaponTowerBase owner);
	void Update(float deltaTime);
	void AimAtTarget(IEnemy enemy);
}
