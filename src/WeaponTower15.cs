/*
 * Turret weapon tower that maps TurretBase and Turret with atlas arguments (4, 3, 2).
 * LoadWeaponData selects Weapon_15 with negative-Y rotatable targeting.
 */
using UnityEngine;

public class WeaponTower15 : WeaponTowerBase {
	
	protected override void Awake() {
		base.Awake();
		
		// Set UV for base
		GameObject go = transform.FindChild("TurretBase").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 3, 2);
		}

		// Set UV for turret
		go = transform.FindChild("Turret").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 3, 2);
		}
	}

	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_15;
		CreateTargetBehaviourRotatable(new Vector3(0f, -1f, 0f));
		// Bullet fire with argument 1.
		CreateWeaponBehaviourBulletfire(1);
	}
	
}
