/*
 * Turret weapon tower whose TurretBase and Turret/TurretMesh get atlas arguments (4, 3, 0), shared
 * with WeaponTower04. LoadWeaponData selects Weapon_13 with line fire.
 */
using UnityEngine;

public class WeaponTower13 : WeaponTowerBase {
	
	protected override void Awake() {
		base.Awake();
		
		// Set UV for base
		GameObject go = transform.FindChild("TurretBase").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 3, 0);
		}		
		
		// Set UV for turret
		go = transform.FindChild("Turret/TurretMesh").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 3, 0);
		}
	}
	
	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_13;
		// Positive-Z vector, like every tower here with a nested turret mesh.
		CreateTargetBehaviourRotatable(new Vector3(0f, 0f, 1f));
		CreateWeaponBehaviourLinefire(8, 1, 0.01f);
	}
}
