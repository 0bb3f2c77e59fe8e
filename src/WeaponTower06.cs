/*
 * Turret weapon tower that maps TurretBase and Turret with atlas arguments (4, 1, 1).
 * LoadWeaponData selects Weapon_06 with negative-Y rotatable targeting.
 */
using UnityEngine;

public class WeaponTower06 : WeaponTowerBase {
	
	protected override void Awake() {
		base.Awake();

		// Set UV for base
		GameObject go = transform.FindChild("TurretBase").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 1, 1);
		}
		
		// Set UV for turret
		go = transform.FindChild("Turret").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 1, 1);
		}
	}
	
	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_06;
		CreateTargetBehaviourRotatable(new Vector3(0f, -1f, 0f));
		// Bullet fire with argument 0, where most of these towers use line fire.
		CreateWeaponBehaviourBulletfire(0);
	}
	
}
