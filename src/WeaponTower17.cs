/*
 * Turret weapon tower that maps TurretBase and Turret with atlas arguments (4, 0, 3);
 * LoadWeaponData selects Weapon_17 with line fire.
 */
using UnityEngine;

public class WeaponTower17 : WeaponTowerBase {
	
	protected override void Awake() {
		base.Awake();

		// Set UV for base
		GameObject go = transform.FindChild("TurretBase").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 0, 3);
		}
		
		// Set UV for turret
		go = transform.FindChild("Turret").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 0, 3);
		}
	}
	
	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_17;
		// Negative-Y vector, as in WeaponTower01 and WeaponTower16.
		CreateTargetBehaviourRotatable(new Vector3(0f, -1f, 0f));
		CreateWeaponBehaviourLinefire(8, 1, 0.01f);
	}
	
}
