/*
 * Turret weapon tower whose turret mesh sits at Turret/TurretMesh. Both meshes get atlas arguments
 * (4, 1, 3), and LoadWeaponData selects Weapon_08 with a positive-Z targeting vector.
 */
using UnityEngine;

public class WeaponTower08 : WeaponTowerBase {
	
	protected override void Awake() {
		base.Awake();

		// Set UV for base
		GameObject go = transform.FindChild("TurretBase").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 1, 3);
		}
		
		// Set UV for turret
		go = transform.FindChild("Turret/TurretMesh").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 1, 3);
		}
	}
	
	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_08;
		CreateTargetBehaviourRotatable(new Vector3(0f, 0f, 1f));
		// Sonic fire with argument 0; WeaponTower18 passes 1.
		CreateWeaponBehaviourSonicfire(0);
	}
	
}
