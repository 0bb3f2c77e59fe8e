/*
 * Configures a tower with no turning turret. After the base Awake, its TowerMesh UVs are fitted to
 * atlas size 4, column 0, row 2. LoadWeaponData chooses stationary targeting with line fire.
 */
using UnityEngine;

public class WeaponTower19 : WeaponTowerBase
{
	protected override void Awake()
	{
		base.Awake();
		MeshFilter 	filter;
		GameObject 	go = transform.FindChild("TowerMesh").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, 4, 0, 2);
		}
	}
	protected override void LoadWeaponData()
	{
		m_TowerClass = TowerClass.Weapon_19;
		CreateTargetBehaviourStationary();
		CreateWeaponBehaviourLinefire(8, 1, 0.01f);
	}
}
