/*
 * Configures a tower whose turret aims in yaw and pitch. After the base Awake, its TurretBase and
 * Turret meshes are fitted to atlas size 4, column 3, row 1. LoadWeaponData pairs rotatable
 * targeting, given (0, -1, 0), with line fire.
 */
using UnityEngine;

public class WeaponTower30 : WeaponTowerBase
{
	protected override void Awake()
	{
		base.Awake();
		MeshFilter 	filter;
		GameObject 	go = transform.FindChild("TurretBase").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, 4, 3, 1);
		}
		// turret
		go = transform.FindChild("Turret").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, 4, 3, 1);
		}
	}
	protected override void LoadWeaponData()
	{
		m_TowerClass = TowerClass.Weapon_30;
		CreateTargetBehaviourRotatable(new Vector3(0f,-1f,0f));
		CreateWeaponBehaviourLinefire(8, 1, 0.01f);
	}
}
