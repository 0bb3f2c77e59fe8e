/*
 * Icon in the tower chooser: a selection asks Menu1Manager to add this tower and disables the
 * button once the add succeeds.
 */
using UnityEngine;

public class TowerIconChoose : TowerIconBase {
	// Called by previous ancestors.
	protected override void Awake() {
		base.Awake();
	}
	protected override void Start() {
		base.Start();
	}
	protected override void Update() {
		base.Update();
	}
	public override void OnSelectButton() {
		bool bResult = Menu1Manager.GetSingleton().
			AddTower(m_IconIndex, m_TowerClass);
		
		if (bResult)
			DisableButton();
	}
}
