using UnityEngine;

/// <summary>
/// A tower placed on the map: a generator or a weapon tower.
/// </summary>
public interface ITower
{
	TowerClass TowerClass { get; }
	HexagonMap.HexaCell Cell { get; }
	TowerUpgrade TowerUpgrade { get; }
	uint Cost { get; }
	uint RecycleValue { get; }
	BadgeUpgrade TowerUpgradeBadge { get; }
	float WeaponRange { get; }
	float PowerOutputNormalized { get; }
	float WeaponAttackNormalized { get; }
	float WeaponRangeNormalized { get; }
	float WeaponRateNormalized { get; }
	string WeaponFireClass { get; }

	void Initialize(Vector3 position, Quaternion orientation, HexagonMap.HexaCell cell);
	void RestoreUpgrade(TowerUpgrade upgrade);
	void UpgradeOutput();
	void UpgradeAttack();
	void UpgradeRange();
}
