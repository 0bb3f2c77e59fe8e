/*
 * Configures a rotatable tower. Awake fits the TurretBase mesh and the nested Turret/TurretMesh to
 * atlas size 4, column 1, row 1.
 */
using UnityEngine;

public class WeaponTower22 : WeaponTowerBase
{
	protected override void Awake()
	{
		base.Awake();
		MeshFilter 	filter;
		GameObject 	go = transform.FindChild("TurretBase").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, 4, 1, 1);
		}
		// turret
		go = transform.FindChild("Turret/TurretMesh").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, 4, 1, 1);
		}
	}
	protected override void LoadWeaponData()
	{
		m_TowerClass = TowerClass.Weapon_22;
		// Unlike most towers here, this one passes (0, 0, 1) as its direction vector.
		CreateTargetBehaviourRotatable(new Vector3(0f,0f,1f));
		CreateWeaponBehaviourLinefire(8, 1, 0.01f);
	}
}
