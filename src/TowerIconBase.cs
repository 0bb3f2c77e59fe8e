/*
 * Base for the tower icon buttons: Awake finds the backglow, button, icon and price tag children
 * and hooks the button's input so pressing lights the backglow. SetIcon shows a tower class, and
 * SetIconEmpty, SetIconLocked and DisableObject put the icon in its other display states.
 * Subclasses decide what a selection does through OnSelectButton.
 */
using UnityEngine;

public abstract class TowerIconBase: MonoBehaviour {
	// Protected member fields.
	protected UIButton m_Button;
	protected PackedSprite m_SpriteIcon;
	protected PackedSprite m_SpriteBackglow;
	protected SpriteText m_TxtPricetag;

	// Protected member constants.
	protected readonly Vector2 ButtonSize = new Vector2(51.6663f, 31.3887f);
	protected readonly Vector2 BackglowSize = new Vector2(54.1663f, 34.722f);

	// Protected member fields.
	protected int m_IconIndex = -1;
	protected TowerClass m_TowerClass = TowerClass.Null;
	
	// Public property methods.
	public int IconIndex {
		get { return m_IconIndex; }
	}
	
	public TowerClass Class {
		get { return m_TowerClass; }
	}
	public abstract void OnSelectButton();
	
	// MonoBehavior methods.
	protected virtual void Awake() {
		GameObject tmpObj;
		
		tmpObj = transform.FindChild("Backglow").gameObject;
		if (tmpObj != null) {
			m_SpriteBackglow = tmpObj.GetComponent<PackedSprite>();
		}
		
		tmpObj = transform.FindChild("Button").gameObject;
		if (tmpObj != null) {
			m_Button = tmpObj.GetComponent<UIButton>();
			m_Button.AddInputDelegate(ButtonInputDetected);
		}
		
		tmpObj = transform.FindChild("Icon").gameObject;
		if (tmpObj != null) {
			m_SpriteIcon = tmpObj.GetComponent<PackedSprite>();
		}
		
		tmpObj = transform.FindChild("Pricetag").gameObject;
		if (tmpObj != null) {
			m_TxtPricetag = tmpObj.GetComponent<SpriteText>();
		}
	}
	protected virtual void Start() {
	}
	protected virtual void Update() {
	}

	// Protected methods.	
	protected virtual void ButtonInputDetected(ref POINTER_INFO ptr) {
		// A press shows glow frame 1. A tap, a release or a release off the button goes back to
		// frame 0.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			SetBackglowActive();
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			SetBackglowNormal();
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
			  	 	 ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			SetBackglowNormal();
		}
	}
	protected virtual void SetBackglowNormal() {
		m_SpriteBackglow.SetUVs( m_SpriteBackglow.animations[0].GetFrame(0).uvs );
	}
	protected virtual void SetBackglowActive() {
		m_SpriteBackglow.SetUVs( m_SpriteBackglow.animations[0].GetFrame(1).uvs );
	}
	
	// Public methods.
	public virtual void SetIcon(int index, TowerClass towerClass) {
		// Frame 0 is lock icon. 1 is empty
		m_IconIndex = index;
		m_TowerClass = towerClass;
		// Example: a class with numeric value 3 uses frame 5.
		int iFrame = (int)m_TowerClass + 2;
		
		// Validate iFrame value
		if (iFrame < m_SpriteIcon.animations[0].GetFrameCount()) {
			m_Button.SetSize(ButtonSize.x, ButtonSize.y);
			m_SpriteBackglow.SetSize(BackglowSize.x, BackglowSize.y);
			m_SpriteIcon.SetUVs( m_SpriteIcon.animations[0].GetFrame(iFrame).uvs );
			uint cost = TowerProperties.GetSingleton().GetCost(m_TowerClass);
			// The "000" format pads to three digits, so a cost of 45 shows as "045".
			m_TxtPricetag.Text = cost.ToString("000");
			m_Button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		} else {
			Debug.LogWarning("TowerIconBase.SetIcon() incorrect frame number '" + iFrame + 
				"' for class: " + m_TowerClass.ToString());
		}
	}
	public virtual void SetIconEmpty() {
		m_IconIndex = -1;
		m_SpriteIcon.SetUVs( m_SpriteIcon.animations[0].GetFrame(1).uvs );
		m_TxtPricetag.Text = string.Empty;
		m_Button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
	}
	public virtual void SetIconLocked() {
		m_IconIndex = -1;
		m_SpriteIcon.SetUVs( m_SpriteIcon.animations[0].GetFrame(0).uvs );
		m_TxtPricetag.Text = string.Empty;
		
		// Zero size hides the button and glow but leaves the lock icon visible, unlike
		// DisableObject, which also shrinks the icon.
		m_Button.SetSize(0, 0);
		m_Button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_SpriteBackglow.SetSize(0, 0);
	}
	public virtual void EnableButton() {
		m_Button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	}
	public virtual void DisableButton() {
		m_Button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
	}
	public virtual void ActivateButton() {
		m_Button.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
	}
	public virtual void DisableObject() {
		m_Button.SetSize(0, 0);
		m_Button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_SpriteIcon.SetSize(0, 0);
		m_TxtPricetag.Text = string.Empty;
		m_SpriteBackglow.SetSize(0, 0);
	}
}
