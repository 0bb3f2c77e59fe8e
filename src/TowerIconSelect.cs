/// <summary>
/// Slot icon for a chosen tower: an index below zero means empty, and selecting a filled slot
/// removes its tower through Menu1Manager and empties it.
/// </summary>
public class TowerIconSelect : TowerIconBase {
	// Public Properties
	public bool IsEmpty {
		get {
			if (m_IconIndex < 0)
				return true;
			return false;
		}
	}
	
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
		if (!IsEmpty) {
			Menu1Manager.GetSingleton().RemoveTower(m_IconIndex);
			SetIconEmpty();
		}
	}
}
