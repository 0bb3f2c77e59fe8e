/*
 * Turret weapon tower. TurretBase and Turret/TurretMesh get atlas arguments (4, 3, 1), and
 * LoadWeaponData selects Weapon_14 with positive-Z rotatable targeting.
 */
using UnityEngine;

public class WeaponTower14 : WeaponTowerBase {
	
	protected override void Awake() {
		base.Awake();
		
		// Set UV for base
		GameObject go = transform.FindChild("TurretBase").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 3, 1);
		}		
		
		// Set UV for turret
		go = transform.FindChild("Turret/TurretMesh").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 3, 1);
		}
	}
	
	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_14;
		CreateTargetBehaviourRotatable(new Vector3(0f, 0f, 1f));
		// Bullet fire with argument 3, the highest bullet fire argument among these towers.
		CreateWeaponBehaviourBulletfire(3);
	}
	
}
