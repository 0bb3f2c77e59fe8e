/*
 * Turret weapon tower. TurretBase and Turret/TurretMesh get atlas arguments (4, 2, 3), the same
 * ones WeaponTower18 uses, and LoadWeaponData selects Weapon_12.
 */
using UnityEngine;

public class WeaponTower12 : WeaponTowerBase {

	protected override void Awake() {
		base.Awake();

		// Set UV for base
		GameObject go = transform.FindChild("TurretBase").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 2, 3);
		}		
		
		// Set UV for turret
		go = transform.FindChild("Turret/TurretMesh").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 2, 3);
		}
	}
	
	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_12;
		CreateTargetBehaviourRotatable(new Vector3(0f, 0f, 1f));
		// Positive-Z targeting and bullet fire with argument 2.
		CreateWeaponBehaviourBulletfire(2);
	}
	
}
