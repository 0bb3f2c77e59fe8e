/*
 * Base for tower option panels: Awake caches the cost, recycle and back-panel children. Subclasses
 * supply the upgrade button corners and react to tower selection and resource changes.
 */
using UnityEngine;

public abstract class TowerOptionBase: MonoBehaviour {
	// Public properties.
	public Vector3 PanelTopLeft {
		// Corners are in world space: the back panel's local corner plus this object's position.
		get { return m_BackPanel.TopLeft + transform.position; }
	}
	public abstract Vector3 UpgradeBtnTopLeft {
		get;
	}
	public Vector3 PanelBottomRight {
		get { return m_BackPanel.BottomRight + transform.position; }
	}
	public abstract Vector3 UpgradeBtnBottomRight {
		get;
	}
	
	// Protected member variables.
	protected SpriteText m_TextCost;
	protected SpriteText m_TextRecycle;
	protected ITower m_SelectedTower;
	protected uint m_UpgradeCost;
	protected PackedSprite m_BackPanel;
	
	// Called by previous ancestors.
	protected virtual void Awake() {
		GameObject tmpObj;
		
		tmpObj = transform.FindChild("TxtCost").gameObject;
		if (tmpObj != null) {
			m_TextCost = tmpObj.GetComponent<SpriteText>();
		}
		
		tmpObj = transform.FindChild("TxtRecycle").gameObject;
		if (tmpObj != null) {
			m_TextRecycle = tmpObj.GetComponent<SpriteText>();
		}
		
		tmpObj = transform.FindChild("BackPanel").gameObject;
		m_BackPanel = tmpObj.GetComponent<PackedSprite>();
	}
	
	protected virtual void Start() {}
	
	public abstract void SetSelectedTower(ITower tower);
	
	public abstract void OnResourcesIncreased();

	/// <summary>
	/// Writes both values as plain integers with no padding.
	/// </summary>
	protected virtual void SetCostRecycle(uint cost, uint recycle) {
		m_TextCost.Text = cost.ToString();
		m_TextRecycle.Text = recycle.ToString();
	}
}
