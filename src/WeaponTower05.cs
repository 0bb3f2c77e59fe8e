/*
 * Stationary weapon tower. Awake maps its single TowerMesh child with atlas arguments (4, 1, 0),
 * and LoadWeaponData selects Weapon_05 with line fire.
 */
using UnityEngine;

public class WeaponTower05 : WeaponTowerBase {
	
	protected override void Awake() {
		base.Awake();
		
		// Set UV for base
		GameObject go = transform.FindChild("TowerMesh").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(mf.mesh, 4, 1, 0);
		}
	}
	
	protected override void LoadWeaponData() {
		m_TowerClass = TowerClass.Weapon_05;
		// Stationary targeting takes no vector.
		CreateTargetBehaviourStationary();
		CreateWeaponBehaviourLinefire(8, 1, 0.01f);
	}
	
}
