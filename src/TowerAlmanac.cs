/*
 * Shows an almanac of unlocked towers: it fills a scroll list with one item per unlocked tower,
 * and selecting an item puts a rotating model of that tower on display and fills in its stats.
 * Each list item carries a ListItemData holding its position in the list, and that position
 * indexes two parallel lists: one object pool of display towers and one item glow sprite. Changing
 * the selection returns the old model to its pool and spawns the new one. Update then eases the
 * stat bars from their current readings to the new tower's normalized values over ChangeDuration.
 * Dismissing the panel hides the model and zeroes the bars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerAlmanac : MonoBehaviour {

	public UIProgressBar LevelAttack;
	public UIProgressBar LevelRange;
	public UIProgressBar LevelRate;
	public UIProgressBar LevelOutput;

	public SpriteText TextCost;
	public SpriteText TextRecycle;
	public SpriteText TextFireclass;
	public SpriteText TextDescription;

	public UIPanel PanelOwner;
	public UIPanel PanelReturn;

	public GameObject LitemTowerPrefab;
	/// <summary>
	/// Indexed by the tower class's numeric value, not by list position.
	/// </summary>
	public GameObject[] DisplayTowerPrefabs = new GameObject[TowerCount];
	
	// Local classes declaration
	private class ListItemData
	{
		/// <summary>
		/// listIndex is the item's position among unlocked towers only, so it can differ from the
		/// tower class's numeric value.
		/// </summary>
		public ListItemData(TowerClass towerClass, int listIndex) {
			m_TowerClass = towerClass;
			m_ListIndex = listIndex;
		}
		
		public TowerClass TowerType { get { return m_TowerClass; } }
		public int ListIndex { get { return m_ListIndex; } }
		
		private TowerClass m_TowerClass;
		private int m_ListIndex;
	}
	
	// Private member variables.
	private GameObject m_PropGenerator;
	private GameObject m_PropWeapons;
	private UIScrollList m_ListTowers;
	
	private GameObject m_TowerParent;
	/// <summary>
	/// Must still hold the displayed tower's item when DeactivateElements runs, because its
	/// ListIndex picks the pool and glow to restore.
	/// </summary>
	private ListItemData m_CurrentSelect;
	private GameObject m_TowerSelected;
	/// <summary>
	/// One pool per list item, in list order; m_ListItemGlows follows the same order.
	/// </summary>
	private List<ObjectPool> m_TowerPoolList;
	
	// Tower properties
	private float m_AttackStart;
	/// <summary>
	/// Start and End pairs are the endpoints Update interpolates between for each bar.
	/// </summary>
	private float m_AttackEnd;
	private float m_RangeStart;
	private float m_RangeEnd;
	private float m_RateStart;
	private float m_RateEnd;
	private float m_OutputStart;
	private float m_OutputEnd;
	/// <summary>
	/// Countdown in seconds. Update animates while it is zero or above, so setting it to
	/// ChangeDuration restarts the bar animation.
	/// </summary>
	private float m_TimeLevelChange;
	
	// Towers statics
	private readonly float TurnSpeed = -40f;
	private readonly float ChangeDuration = 0.6f;
	private static readonly int TowerCount = 34;
	
	// Towers animations glow
	private List<PackedSprite> m_ListItemGlows;
	
	/// <summary>
	/// Caches the child objects by name; later methods use these fields without checking them.
	/// </summary>
	void Awake() {
		GameObject tmpObj;
		tmpObj = transform.FindChild("PropertiesGenerator").gameObject;
		if (tmpObj != null) {
			m_PropGenerator = tmpObj;
		}
		
		tmpObj = transform.FindChild("PropertiesWeapons").gameObject;
		if (tmpObj != null) {
			m_PropWeapons = tmpObj;
		}
		
		tmpObj = transform.FindChild("TowerDisplay").gameObject;
		if (tmpObj != null) {
			m_TowerParent = tmpObj;
		}
		
		tmpObj = transform.FindChild("ListTowerSelect").gameObject;
		if (tmpObj != null) {
			m_ListTowers = tmpObj.GetComponent<UIScrollList> ();
		}
	}

	// Use this for initialization
	void Start () {
		// Both lists must exist before LoadAvailableTowers appends to them.
		m_ListItemGlows = new List<PackedSprite>();
		m_TowerPoolList = new List<ObjectPool>();
		
		LoadAvailableTowers();
		
		// Resets the display whenever the panel is dismissed back.
		PanelOwner.GetTransition(UIPanelManager.SHOW_MODE.DismissBack)
			.AddTransitionEndDelegate(OnAlmanacPanelDismissed);
		
		ResetValues();
		m_TimeLevelChange = 0.0f;
		m_TowerSelected = null;
		m_CurrentSelect = null;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_TowerSelected != null) {
			float fRotate = TurnSpeed * Time.deltaTime;
			m_TowerSelected.transform.Rotate(Vector3.up, fRotate);
		}
		
		// Mathf.Lerp clamps t to 0..1, so the frame that overshoots sets the end value exactly.
		// Example: 0.15 s after a 0.6 s restart, 0.45 s remain and t = (0.6 - 0.45) / 0.6 = 0.25.
		if (m_TimeLevelChange >= 0) {
			m_TimeLevelChange -= Time.deltaTime;
			float fNormalizedTime = (ChangeDuration - m_TimeLevelChange) / ChangeDuration;
			float currentValue;
			
			// Only the visible group of bars is animated.
			if (m_PropWeapons.active) {
				currentValue = Mathf.Lerp(m_AttackStart, m_AttackEnd, fNormalizedTime);
				LevelAttack.Value = currentValue;
				currentValue = Mathf.Lerp(m_RangeStart, m_RangeEnd, fNormalizedTime);
				LevelRange.Value = currentValue;
				currentValue = Mathf.Lerp(m_RateStart, m_RateEnd, fNormalizedTime);
				LevelRate.Value = currentValue;
			}
			if (m_PropGenerator.active) {
				currentValue = Mathf.Lerp(m_OutputStart, m_OutputEnd, fNormalizedTime);
				LevelOutput.Value = currentValue;
			}
		}
	}

	// Private methods.
	private void LoadAvailableTowers() {
		// Only towers in the Unlocked state get an item; listCount numbers them 0, 1, 2 … in that
		// order.
		List<TowerClassState> towerList = TowerAvailability.GetSingleton().GetTowerClassStates();
		int listCount = 0;
		for (int i = 0; i < towerList.Count; ++i) {
			TowerClass towerType = towerList[i].Type;
			TowerState state = towerList[i].State;
			
			if (state == TowerState.Unlocked) {
				UIListItem listItem = m_ListTowers.CreateItem(LitemTowerPrefab);
				ListItemData data = new ListItemData(towerType, listCount);
				listItem.Data = data;
				
				SetItemTowerIcon(listItem, towerType);
				
				int index = (int)towerType;
				// ActivateTower is handed to the pool so that each spawned model is placed under
				// the display parent.
				m_TowerPoolList.Add(
					new ObjectPool(DisplayTowerPrefabs[index], 0, true, ActivateTower));
				
				GameObject glow =
					listItem.gameObject.transform.FindChild("IconBackglow").gameObject;
				if (glow != null) {
					m_ListItemGlows.Add(glow.GetComponent<PackedSprite>());
				}
				
				++listCount;
			}
		}
	}
	/// <summary>
	/// Spawns the model for list position id and switches that item's glow to frame 1.
	/// </summary>
	private void ActivateElements(int id) {
		m_TowerSelected = m_TowerPoolList[id].Spawn();
		PackedSprite sprite = m_ListItemGlows[id];
		sprite.SetUVs(sprite.animations[0].GetFrame(1).uvs);
	}
	/// <summary>
	/// Does nothing when no model is shown. Otherwise it recycles the model into its pool and
	/// returns the glow to frame 0.
	/// </summary>
	private void DeactivateElements() {
		if (m_TowerSelected != null) {
			int id = m_CurrentSelect.ListIndex;
			m_TowerPoolList[id].Recycle(m_TowerSelected);
			m_TowerSelected = null;
			PackedSprite sprite = m_ListItemGlows[id];
			sprite.SetUVs(sprite.animations[0].GetFrame(0).uvs);
		}
	}
	/// <summary>
	/// The icon's frame number equals the tower class's numeric value.
	/// </summary>
	private void SetItemTowerIcon(UIListItem item, TowerClass towerClass) {
		GameObject icon =
			item.gameObject.transform.FindChild("IconTower").gameObject;
		
		if (icon) {
			PackedSprite sprite = icon.GetComponent<PackedSprite>();
			int iFrame = (int)towerClass;
			sprite.SetUVs(sprite.animations[0].GetFrame(iFrame).uvs);
		}
	}
	private void ActivateWeaponProperties() {
		// Bars are zeroed only when the group becomes visible. A switch between two weapons
		// therefore animates from the old readings, while a switch from a generator starts at 0.
		if (!m_PropWeapons.active) {
			m_PropWeapons.SetActiveRecursively(true);
			ResetWeaponValues();
		}
		if (m_PropGenerator.active) {
			m_PropGenerator.SetActiveRecursively(false);
		}
	}
	private void ActivateGeneratorProperties() {
		if (!m_PropGenerator.active) {
			m_PropGenerator.SetActiveRecursively(true);
			ResetGeneratorValues();
		}
		if (m_PropWeapons.active) {
			m_PropWeapons.SetActiveRecursively(false);
		}
	}
	private void ResetWeaponValues() {
		m_AttackStart = m_AttackEnd = 0.0f;
		m_RangeStart = m_RangeEnd = 0.0f;
		m_RateStart = m_RateEnd = 0.0f;
		LevelAttack.Value = 0.0f;
		LevelRange.Value = 0.0f;
		LevelRate.Value = 0.0f;
	}
	private void ResetGeneratorValues() {
		m_OutputStart = m_OutputEnd = 0.0f;
		LevelOutput.Value = 0.0f;
	}
	private void ResetValues() {
		ResetWeaponValues();
		ResetGeneratorValues();
	}
	/// <summary>
	/// Shows the stats and model for a tower but does not start the bar animation. Callers set
	/// m_TimeLevelChange for that.
	/// </summary>
	private void SetTowerClass(TowerClass towerClass, int listIndex) {
		bool bIsWeapon;
		bIsWeapon = TowerProperties.GetSingleton().IsWeapon(towerClass);
		
		if (bIsWeapon) {
			ActivateWeaponProperties();
			
			// Start values come from what the bars currently show, so an animation interrupted
			// midway continues smoothly.
			m_AttackStart = LevelAttack.Value;
			m_RangeStart = LevelRange.Value;
			m_RateStart = LevelRate.Value;
			
			m_AttackEnd = TowerProperties.GetSingleton().GetAttackNormalized(towerClass);
			m_RangeEnd = TowerProperties.GetSingleton().GetRangeNormalized(towerClass);
			m_RateEnd = TowerProperties.GetSingleton().GetRateOfFireNormalized(towerClass);
			
			TextFireclass.Text = TowerProperties.GetSingleton().GetFireClassString(towerClass);
		} else {
			ActivateGeneratorProperties();
			
			m_OutputStart = LevelOutput.Value;
			m_OutputEnd = TowerProperties.GetSingleton().GetPowerOutputNormalized(towerClass);
		}
		uint cost, recycle;
		cost = TowerProperties.GetSingleton().GetCost(towerClass);
		recycle = TowerProperties.GetSingleton().GetRecycleValue(towerClass);
		TextCost.Text = cost.ToString();
		TextRecycle.Text  = recycle.ToString();
		TextDescription.Text = TowerProperties.GetSingleton().GetDescription(towerClass);
		
		// m_CurrentSelect is set only after ActivateElements, which keeps DeactivateElements
		// paired with the model actually shown.
		ActivateElements(listIndex);
		m_CurrentSelect = (ListItemData)m_ListTowers.GetItem(listIndex).Data;
	}
	
	// Public interface.
	public void ActivateTower(GameObject towerObject) {
		// Pool callback: moves the model to the display parent's position with no rotation and
		// reparents it there.
		towerObject.transform.position = m_TowerParent.transform.position;
		towerObject.transform.rotation = Quaternion.identity;
		towerObject.transform.parent = m_TowerParent.transform;
	}
	public void SelectFirstItem() {
		// Assumes the list has at least one item.
		ListItemData firstItemData = (ListItemData)m_ListTowers.GetItem(0).Data;
		
		SetTowerClass(firstItemData.TowerType, 0);
		m_ListTowers.SetSelectedItem(0);
		m_ListTowers.ScrollToItem(0, 0.5f);
	}
	public void UpdateAvailableTowers() {
		// All three collections are emptied before reloading, so list positions start again at 0
		// and stay aligned with the pools and glows.
		m_ListItemGlows.Clear();
		m_TowerPoolList.Clear();
		m_ListTowers.ClearList(true);
		
		LoadAvailableTowers();
	}
	// Event delegate
	public void OnSelectBackBtn() {
		// Stops the brought-in handler from firing, then swaps this panel out for the return
		// panel.
		PanelOwner.GetTransition(UIPanelManager.SHOW_MODE.BringInForward)
			.RemoveTransitionEndDelegate(OnAlmanacPanelBroughtIn);
		
		PanelOwner.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
		PanelReturn.StartTransition(UIPanelManager.SHOW_MODE.BringInBack);
	}	
	public void OnSelectListItem() {
		ListItemData newSelectData = 
			(ListItemData)m_ListTowers.SelectedItem.Data;
		
		// Tapping the item already selected is ignored. A Null class only logs a warning but is
		// still recorded as the selection.
		if (m_CurrentSelect != newSelectData) {
			TowerClass towerClass = newSelectData.TowerType;
			
			switch(towerClass) {
			case TowerClass.Null:
				Debug.LogWarning("TowerAlmanac.OnSelectListItem() Found TowerClass.Null");
				break;
			default:
				// Must run before SetTowerClass, which replaces m_CurrentSelect.
				DeactivateElements();
				SetTowerClass(towerClass, newSelectData.ListIndex);
				m_TimeLevelChange = ChangeDuration;
				break;
			}
			m_CurrentSelect = newSelectData;
		}
	}
	public void OnAlmanacPanelBroughtIn(EZTransition ezTransition) {
		// Replays the bar animation toward the stored end values whenever the panel comes in.
		m_TimeLevelChange = ChangeDuration;
	}
	public void OnAlmanacPanelDismissed(EZTransition ezTransition) {
		// Hides the model, zeroes the bars and scrolls back to the top, ready for the next visit.
		DeactivateElements();
		
		ResetValues();
		m_ListTowers.ScrollListTo(0);
	}
}
