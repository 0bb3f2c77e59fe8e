/*
 * Turret weapon tower. TurretBase and Turret get atlas arguments (4, 2, 3), the same as
 * WeaponTower12, and LoadWeaponData selects Weapon_18 with negative-Y targeting.
 */
using UnityEngine;

public class WeaponTower18 : WeaponTowerBase {
	
	protected override void Awake() {
		base.Awake();
		
		// Set UV for base
		GameObject go = transform.FindChild("TurretBase").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 2, 3);
		}
		
		
		// Set UV for turret
		go = transform.FindChild("Turret").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 2, 3);
		}
	}
	
	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_18;
		CreateTargetBehaviourRotatable(new Vector3(0f, -1f, 0f));
		// Sonic fire with argument 1, where WeaponTower08 passes 0.
		CreateWeaponBehaviourSonicfire(1);
	}
	
}
