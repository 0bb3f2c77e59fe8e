/// <summary>
/// Display-only icon: selecting, enabling and activating do nothing, disabling also resets the
/// glow, and SetIcon always stores index -1.
/// </summary>
public class TowerIconUnlocked : TowerIconBase
{
	// Called by earlier ancestors.
	protected override void Awake() {
		base.Awake();
	}
	protected override void Start() {
		base.Start();
	}
	protected override void Update() {
		base.Update();
	}
	
	public override void OnSelectButton() {}
	public override void EnableButton() {}
	public override void DisableButton() {
		base.DisableButton();
		SetBackglowNormal();
	}
	public override void ActivateButton() {}
	 
	public void SetIcon(TowerClass towerClass) {
		base.SetIcon(-1, towerClass);
	}
}
