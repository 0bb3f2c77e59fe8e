/*
 * Configures a tower whose turret turns only in yaw. After the base Awake, its TurretBase and
 * Turret meshes are fitted to atlas size 4, column 2, row 1.
 */
using UnityEngine;

public class WeaponTower26 : WeaponTowerBase
{
	protected override void Awake()
	{
		base.Awake();
		MeshFilter 	filter;
		GameObject 	go = transform.FindChild("TurretBase").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, 4, 2, 1);
		}
		// turret
		go = transform.FindChild("Turret").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, 4, 2, 1);
		}
	}
	protected override void LoadWeaponData()
	{
		m_TowerClass = TowerClass.Weapon_26;
		// With yaw-only targeting, shooting starts as soon as the yaw turn ends, and following
		// never pitches the turret.
		CreateTargetBehaviourYawOnly(new Vector3(0f,-1f,0f));
		// Sonic fire behaviour with argument 1.
		CreateWeaponBehaviourSonicfire(1);
	}
}
