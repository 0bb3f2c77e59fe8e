/*
 * Configures a projectile tower. After the base Awake, its TurretBase and Turret meshes are fitted
 * to atlas size 4, column 0, row 0.
 */
using UnityEngine;

public class WeaponTower29 : WeaponTowerBase
{
	protected override void Awake()
	{
		base.Awake();
		MeshFilter 	filter;
		GameObject 	go = transform.FindChild("TurretBase").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, 4, 0, 0);
		}
		// turret
		go = transform.FindChild("Turret").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, 4, 0, 0);
		}
	}
	protected override void LoadWeaponData()
	{
		m_TowerClass = TowerClass.Weapon_29;
		// Projectable targeting turns only in yaw, toward the target's next waypoint.
		CreateTargetBehaviourProjectable(new Vector3(0f,-1f,0f));
		// Same setup as the other projectile tower, but with argument 1 instead of 0.
		CreateWeaponBehaviourProjectile(1);
	}
}
