/*
 * In-game HUD tower button with a recharge overlay. RechargeButton disables the button and plays a
 * recharge animation timed to the tower's recharge duration. When the animation ends, the overlay
 * deactivates and GuiControl re-evaluates which tower buttons are enabled. The overlay pauses and
 * resumes with the level.
 */
using UnityEngine;

public class TowerIconHud : TowerIconBase, IPausable {
	private bool m_IsRecharging = false;
	
	private float m_RechargeDuration;
	
	private PackedSprite m_RechargeSprite;

	private readonly string RechargeAnim = "AnimRecharge";
	private readonly float FrameCount = 20;
	
	public bool IsActive {
		get {
			if (m_Button.controlState == UIButton.CONTROL_STATE.ACTIVE)
				return true;
			return false;
		}
	}
	public bool IsRecharging {
		get { return m_IsRecharging; }
	}
	public Vector2 TopLeft {
		// Button corners are offset by the icon's position; the cast to Vector2 drops z.
		get { return (Vector2)(m_Button.TopLeft + transform.position); }
	}
	public Vector2 BottomRight {
		get { return (Vector2)(m_Button.BottomRight + transform.position); }
	}
	
	// MonoBehaviour methods.
	protected override void Awake() {
		base.Awake();
		
		GameObject tmpObj;
		tmpObj = transform.FindChild("Recharge").gameObject;
		m_RechargeSprite = tmpObj.GetComponent<PackedSprite>();
	}
	
	protected override void Start() {
		base.Start();
	}

	protected override void Update() {
		base.Update();
	}
	
	// Event/Delegate methods.
	protected void OnRechargeAnimEnd(SpriteBase sprite) {
		m_IsRecharging = false;
		GuiControl.GetSingleton().EnableDisableTowerButtons();
	}
	
	// Public interface.
	public override void SetIcon(int index, TowerClass towerClass) {
		base.SetIcon(index, towerClass);
		
		m_RechargeDuration = 
			TowerProperties.GetSingleton().GetRechargeDuration(towerClass);
		m_RechargeSprite.gameObject.active = false;
		m_RechargeSprite.SetAnimCompleteDelegate(OnRechargeAnimEnd);
		m_RechargeSprite.GetAnim(RechargeAnim).onAnimEnd =
			UVAnimation.ANIM_END_ACTION.Deactivate;
		// Spreads 20 frames over the recharge duration, for example 20 / 5 s = 4 frames per
		// second.
		m_RechargeSprite.GetAnim(RechargeAnim).framerate = FrameCount / m_RechargeDuration;
		
		// Registers with the level manager so pause and resume reach the recharge overlay.
		RegisterObject();
	}
	public override void OnSelectButton() {
		GuiControl.GetSingleton().NotifyButtonSelected(m_IconIndex);
	}
	public override void EnableButton() {
		base.EnableButton();
		SetBackglowNormal();
	}
	public override void DisableButton() {
		base.DisableButton();
		SetBackglowNormal();
	}
	public override void ActivateButton() {
		base.ActivateButton();
		SetBackglowActive();
	}
	public void RechargeButton() {
		DisableButton();
		m_IsRecharging = true;
		m_RechargeSprite.gameObject.active = true;
		m_RechargeSprite.PlayAnim(0);
	}

	public void OnPauseGame() {
		m_RechargeSprite.PauseAnim();
	}
	public void OnResumeGame() {
		m_RechargeSprite.UnpauseAnim();
	}
	public void RegisterObject() {
		LevelManager.GetSingleton().RegisterPausableObject(this);
	}

	/// <summary>
	/// Returns -1 when not recharging. SetRechargeFrame ignores negative values, so a saved -1
	/// restores nothing.
	/// </summary>
	public int GetRechargeFrame() {
		if (m_IsRecharging) {
			return m_RechargeSprite.GetCurAnim().GetCurPosition();
		}
		return -1;
	}
	
	public void SetRechargeFrame(int frame) {
		if (frame >= 0) {
			RechargeButton();
			m_RechargeSprite.SetCurFrame(frame);
		}
	}
}
