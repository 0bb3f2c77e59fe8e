/*
 * Turret weapon tower. Awake maps the TurretBase and Turret meshes with identical atlas arguments
 * (4, 0, 0) after base setup, and LoadWeaponData picks Weapon_01 with line fire.
 */
using UnityEngine;

public class WeaponTower01 : WeaponTowerBase {

	protected override void Awake() {
		base.Awake();

		// Set UV for base
		GameObject go = transform.FindChild("TurretBase").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 0, 0);
		}
		
		// Set UV for turret
		go = transform.FindChild("Turret").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 0, 0);
		}
	}

	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_01;
		// Rotatable targeting is given a negative-Y vector.
		CreateTargetBehaviourRotatable(new Vector3(0f, -1f, 0f));
		CreateWeaponBehaviourLinefire(8, 1, 0.01f);
	}

}
