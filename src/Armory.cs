/*
 * Runs a shop screen that lists every tower class in a scroll list, shows the picked tower as a
 * spinning model, animates its stat bars and lets the player buy it with collectables. Start
 * builds one list item, one glow sprite, one state sprite and one object pool per tower index, so
 * index i in every list and array refers to the same tower. Picking an item runs
 * DeactivateElements on the previous tower, then SetTowerClass, which records the current bar
 * values as start points and sets new targets. Update then blends between them over
 * ChangeDuration. Buying deducts the market price, marks the tower Sold, refreshes its icon and
 * checks achievements. Leaving saves tower and progress data, and the dismiss transition clears
 * the display.
 */
using UnityEngine;

public class Armory : MonoBehaviour {
  public UIProgressBar    LevelAttack   = null;
  public UIProgressBar    LevelRange    = null;
  public UIProgressBar    LevelRate     = null;
  public UIProgressBar    LevelOutput   = null;
  public SpriteText       TextCost      = null;
  public SpriteText       TextRecycle   = null;
  public SpriteText       TextFireclass = null;
  public SpriteText       TextDescription = null;
  public SpriteText       TextCollectables = null;
  public SpriteText       TextTowerPrice = null;
  public UIButton         BuyButton     = null;
  public UIPanel          PanelOwner    = null;
  public UIPanel          PanelReturn   = null;
  public GameObject       LitemTowerPrefab;
  /// <summary>
  /// One display model prefab per tower index; Start builds pool i from element i, so the array
  /// needs TowerCount (34) entries in list order.
  /// </summary>
  public GameObject[]     DisplayTowerPrefabs = new GameObject[TowerCount];
  private GameObject      m_PropGenerator     = null;
  private GameObject      m_PropWeapons       = null;
  private UIScrollList    m_ListTowers        = null;
  private GameObject      m_TowerParent       = null;
  /// <summary>
  /// Data of the item now on display; DeactivateElements reads its ListIndex to find the pool and
  /// glow to reset, so it must still point at the old item when that runs.
  /// </summary>
  private ListItemData    m_CurrentSelect     = null;
  /// <summary>
  /// Spawned model of the current tower, spun by Update; null when nothing is displayed.
  /// </summary>
  private GameObject      m_TowerSelected     = null;
  private ObjectPool[]    m_TowerPools        = null;
  /// <summary>
  /// Start and end pairs for each bar: SetTowerClass records the bar's current value as start and
  /// the tower's normalized stat as end, and Update lerps between them.
  /// </summary>
  private float           m_AttackStart       = 0.0f;
  private float           m_AttackEnd         = 0.0f;
  private float           m_RangeStart        = 0.0f;
  private float           m_RangeEnd          = 0.0f;
  private float           m_RateStart         = 0.0f;
  private float           m_RateEnd           = 0.0f;
  private float           m_OutputStart       = 0.0f;
  private float           m_OutputEnd         = 0.0f;
  /// <summary>
  /// Seconds left in the bar animation; Update blends while it is zero or above, so setting it to
  /// ChangeDuration restarts the animation.
  /// </summary>
  private float           m_TimeLevelChange   = 0.0f;
  /// <summary>
  /// Degrees per second for the model's spin about its up axis; the sign sets the direction.
  /// </summary>
  private readonly float  TurnSpeed           = -40.0f;
  private readonly float  ChangeDuration      = 0.6f;
  private static readonly int TowerCount      = 34;
  #region SpriteIcons
  /// <summary>
  /// Filled in item order in Start, so index i matches list index i as long as every item has its
  /// IconBackglow and IconState children.
  /// </summary>
  private System.Collections.Generic.List<PackedSprite>   m_ListItemGlows;
  private System.Collections.Generic.List<PackedSprite>   m_ListItemStates;
  #endregion
  #region Helper Data Class
  /// <summary>
  /// Payload stored on each scroll list item, pairing its tower class with its list position so
  /// selection handlers can reach the matching pool and sprites.
  /// </summary>
  private class ListItemData {
    private TowerClass    m_TowerClass;
    private int           m_ListIndex;

    public ListItemData(TowerClass towerClass, int listIndex) {
      m_TowerClass = towerClass;
      m_ListIndex  = listIndex;
    }

    public TowerClass TowerType {
      get { return m_TowerClass; }
    }

    public int ListIndex {
      get { return m_ListIndex; }
    }
  }
  #endregion
  #region 
  /// <summary>
  /// Set through SetTowerAlmanacUpdateDelegate and run on leaving when tower availability is dirty,
  /// so another view can refresh its tower states.
  /// </summary>
  private UpdateTowerAlmanacDelegate  UpdateTowerSelectGrid = null;
  #endregion
  #region MonoBehavior Methods
  /// <summary>
  /// Caches the named children before Start, which needs the scroll list, the display parent and
  /// both property groups.
  /// </summary>
  private void Awake() {
    GameObject pan = transform.FindChild("PropertiesGenerator").gameObject;
    if(pan != null) {
      m_PropGenerator = pan;
    }

    pan = transform.FindChild("PropertiesWeapons").gameObject;
    if(pan != null) {
      m_PropWeapons = pan;
    }

    pan = transform.FindChild("TowerDisplay").gameObject;
    if(pan != null) {
      m_TowerParent = pan;
    }

    pan = transform.FindChild("ListTowerSelect").gameObject;
    if(pan != null) {
      m_ListTowers = pan.GetComponent<UIScrollList>();
    }
  }

  private void Start() {
    m_ListItemGlows   = new System.Collections.Generic.List<PackedSprite>();
    m_ListItemStates  = new System.Collections.Generic.List<PackedSprite>();

    m_TowerPools = new ObjectPool[ TowerCount ];

    // Make sure tower availability has been loaded
    TowerAvailability.GetSingleton();

    // The loop index drives everything here: the tower class lookup, the item's ListIndex, both
    // sprite lists and the pool all use i.
    for(int i=0; i < TowerCount; i++) {
      TowerClass    towerClass  = TowerProperties.GetSingleton().GetTowerClassForIndex(i);
      TowerState    state       = TowerAvailability.GetSingleton().GetTowerState( towerClass );

      // Create scroll list item
      UIListItem    item        = (UIListItem)m_ListTowers.CreateItem(LitemTowerPrefab);
      ListItemData  data        = new ListItemData(towerClass, i);
      item.Data                 = data;

      // Set tower icon
      SetItemTowerIcon(item, towerClass);

      // Set tower icon backglow
      GameObject    iconObject  = item.gameObject.transform.FindChild("IconBackglow").gameObject;
      if(iconObject != null) {
        m_ListItemGlows.Add( iconObject.GetComponent<PackedSprite>() );
      }

      // Set tower icon state
      iconObject  = item.gameObject.transform.FindChild("IconState").gameObject;
      if(iconObject != null) {
        PackedSprite sprite = iconObject.GetComponent<PackedSprite>();
        SetTowerStateSprite(sprite, state);
        m_ListItemStates.Add(sprite);
      }

      // Initialize tower pool
      m_TowerPools[i] = new ObjectPool(DisplayTowerPrefabs[i], 0, true, ActivateTower);
    }

    // Create delegates for finishing panel transitions
    PanelOwner.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).AddTransitionEndDelegate(OnArmoryPanelDismissed);

    // Set collections count
    UpdateTotalCollectsDisplay();
    ResetValues();

    // With the bars just zeroed and this at 0, the first Update runs one blend step that lands on
    // the zero targets and then stops.
    m_TimeLevelChange = 0.0f;
    m_TowerSelected   = null;
    m_CurrentSelect   = null;
  }

  private void Update() {
    if(m_TowerSelected != null) {
      // Frame-rate independent spin: at -40 degrees per second a 0.02 s frame turns the model -0.8
      // degrees.
      float amount = TurnSpeed * Time.deltaTime;
      m_TowerSelected.transform.Rotate(Vector3.up, amount);
    }

    // With a 0.6 s duration, after 0.3 s the blend is 0.5; on the frame the time goes negative the
    // blend exceeds 1, Mathf.Lerp clamps it to 1 so the bars land exactly on their end values, and
    // the block stops running.
    if(m_TimeLevelChange >= 0) {
      m_TimeLevelChange -= Time.deltaTime;
      float  blend  = (ChangeDuration - m_TimeLevelChange) / ChangeDuration;
      float  value;

      // Only the visible group is animated; the hidden group's bars keep whatever values they last
      // had.
      if(m_PropWeapons.active) {
        value = Mathf.Lerp(m_AttackStart, m_AttackEnd, blend);
        LevelAttack.Value = value;

        value = Mathf.Lerp(m_RangeStart, m_RangeEnd, blend);
        LevelRange.Value = value;

        value = Mathf.Lerp(m_RateStart, m_RateEnd, blend);
        LevelRate.Value = value;
      }

      if(m_PropGenerator.active) {
        value = Mathf.Lerp(m_OutputStart, m_OutputEnd, blend);
        LevelOutput.Value = value;
      }
    }
  }
  #endregion
  #region Internal Methods
  /// <summary>
  /// Spawns the model for list index id and switches that item's glow to frame 1;
  /// DeactivateElements undoes both.
  /// </summary>
  private void ActivateElements(int id) {
    m_TowerSelected = m_TowerPools[id].Spawn();

    // Set tower icon backglow
    PackedSprite sprite = m_ListItemGlows[id];
    sprite.SetUVs(sprite.animations[0].GetFrame(1).uvs);
  }

  /// <summary>
  /// Returns the shown model to the pool of m_CurrentSelect and sets its glow back to frame 0; does
  /// nothing when no model is shown.
  /// </summary>
  private void DeactivateElements() {
    if(m_TowerSelected != null) {
      int id = m_CurrentSelect.ListIndex;
      m_TowerPools[id].Recycle( m_TowerSelected );
      m_TowerSelected = null;

      // Set tower icon backglow
      PackedSprite sprite = m_ListItemGlows[id];
      sprite.SetUVs(sprite.animations[0].GetFrame(0).uvs);
    }
  }

  /// <summary>
  /// The icon frame is the tower class's enum value, so the frames of the sprite's first animation
  /// must follow TowerClass order.
  /// </summary>
  private void SetItemTowerIcon(UIListItem item, TowerClass towerClass) {
    // Grab icon tower onbject
    GameObject    towerIcon   = item.gameObject.transform.FindChild("IconTower").gameObject;
    if(towerIcon) {
      // Set icon state
      PackedSprite  sprite  = towerIcon.GetComponent<PackedSprite>();
      int           index   = (int)towerClass;
      sprite.SetUVs(sprite.animations[0].GetFrame(index).uvs);
    }
  }

  /// <summary>
  /// Weapon bars are zeroed only when the group was hidden, so switching from a generator tower
  /// animates them up from zero, while switching between weapons animates from the values shown.
  /// </summary>
  private void ActivateWeaponProperties() {
    if(!m_PropWeapons.active) {
      m_PropWeapons.SetActiveRecursively(true);
      ResetWeaponValues();
    }

    if(m_PropGenerator.active) {
      m_PropGenerator.SetActiveRecursively(false);
    }
  }

  /// <summary>
  /// Mirror of ActivateWeaponProperties for the generator's output bar.
  /// </summary>
  private void ActivateGeneratorProperties() {
    if(!m_PropGenerator.active) {
      m_PropGenerator.SetActiveRecursively(true);
      ResetGeneratorValues();
    }

    if(m_PropWeapons.active) {
      m_PropWeapons.SetActiveRecursively(false);
    }
  }

  /// <summary>
  /// Zeroing bar, start and end together leaves a running blend nothing to animate until new
  /// targets are set.
  /// </summary>
  private void ResetWeaponValues() {
    // Reset all levels to zero
    LevelAttack.Value = m_AttackStart = m_AttackEnd = 0.0f;
    LevelRange.Value  = m_RangeStart  = m_RangeEnd  = 0.0f;
    LevelRate.Value   = m_RateStart   = m_RateEnd   = 0.0f;
  }

  private void ResetGeneratorValues() {
    // Reset all levels to zero
    LevelOutput.Value = m_OutputStart = m_OutputEnd = 0.0f;
  }

  private void ResetValues() {
    ResetWeaponValues();
    ResetGeneratorValues();
  }

  #region Tower Buy Handling
  private void SetBuyButtonDisabled() {
    BuyButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
  }

  private void SetBuyButtonNormal() {
    BuyButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
  }

  /// <summary>
  /// Enables buying only when collectables cover the market price; e.g. price 500 with 500
  /// collected enables the button, with 499 it stays disabled.
  /// </summary>
  private void TryBuyButtonNormal(TowerClass towerClass) {
    uint    marketPrice   = TowerProperties.GetSingleton().GetMarketPrice(towerClass);
    uint    totalCollect  = LevelProgress.GetSingleton().TotalCollectables;

    if(marketPrice <= totalCollect) {
      SetBuyButtonNormal();
    }
    else {
      SetBuyButtonDisabled();
    }
  }
  #endregion
  /// <summary>
  /// The panel group is switched first, since showing a hidden group zeroes its bars, and only then
  /// are the current bar values captured as start points.
  /// </summary>
  private void SetTowerClass(TowerClass towerClass, int listIndex) {
    // Determine the class of tower
    bool isWeapon = TowerProperties.GetSingleton().IsWeapon(towerClass);

    if(isWeapon) {
      ActivateWeaponProperties();

      // Store current states
      m_AttackStart = LevelAttack.Value;
      m_RangeStart  = LevelRange.Value;
      m_RateStart   = LevelRate.Value;

      // Get target states
      m_AttackEnd = TowerProperties.GetSingleton().GetAttackNormalized(towerClass);
      m_RangeEnd  = TowerProperties.GetSingleton().GetRangeNormalized(towerClass);
      m_RateEnd   = TowerProperties.GetSingleton().GetRateOfFireNormalized(towerClass);

      // Set information
      TextFireclass.Text   = TowerProperties.GetSingleton().GetFireClassString( towerClass );
    }
    else {
      ActivateGeneratorProperties();

      // Store current states
      m_OutputStart = LevelOutput.Value;

      // Get target states
      m_OutputEnd = TowerProperties.GetSingleton().GetPowerOutputNormalized(towerClass);
    }

    // Prices come from TowerProperties as unsigned numbers and are shown as plain text; the
    // description is cleared.
    uint  cost          = TowerProperties.GetSingleton().GetCost(towerClass);
    uint  recycleValue  = TowerProperties.GetSingleton().GetRecycleValue(towerClass);
    uint  marketPrice   = TowerProperties.GetSingleton().GetMarketPrice( towerClass );

    TextCost.Text       = cost.ToString();
    TextRecycle.Text    = recycleValue.ToString();
    TextTowerPrice.Text = marketPrice.ToString();
    TextDescription.Text= string.Empty;

    // Activate Tower and Backglow
    ActivateElements(listIndex);

    // Update current selected tower
    m_CurrentSelect     = (ListItemData)m_ListTowers.GetItem(listIndex).Data;

    // Sold and Locked towers cannot be bought, Unlocked ones depend on collectables, and any other
    // state leaves the button as it was.
    TowerState  state = TowerAvailability.GetSingleton().GetTowerState(towerClass);
    switch(state) {
      case TowerState.Sold:
      case TowerState.Locked:
        SetBuyButtonDisabled();
        break;
      case TowerState.Unlocked:
        TryBuyButtonNormal(towerClass);
        break;
    }
  }

  private void UpdateTotalCollectsDisplay() {
    TextCollectables.Text = LevelProgress.GetSingleton().TotalCollectables.ToString();
  }

  /// <summary>
  /// Maps the state to a frame of the sprite's first animation: Sold 0, Locked 1, Unlocked 2; a
  /// state not listed falls back to frame 0.
  /// </summary>
  private void SetTowerStateSprite(PackedSprite sprite, TowerState state) {
    int index   = 0;
    switch(state) {
      case TowerState.Sold:
        index   = 0;
        break;
      case TowerState.Locked:
        index   = 1;
        break;
      case TowerState.Unlocked:
        index   = 2;
        break;
    }

    // Update state frame info
    sprite.SetUVs(sprite.animations[0].GetFrame(index).uvs);
  }

  /// <summary>
  /// Two independent checks: listed tower classes unlock their own achievement, then the tower's
  /// fire class unlocks a stocked achievement once all weapons of that class are bought;
  /// achievement data is saved on every call, even when nothing unlocks.
  /// </summary>
  private void CheckTowerBoughtAchievements(TowerClass towerClass) {
    switch(towerClass) {
      case TowerClass.Gen_02:
        // Wind Power Bought
        Achievements.GetSingleton().UnlockAchievement(eAchievement.WindPower);
        break;
      case TowerClass.Gen_03:
        // Solar Power Bought
        Achievements.GetSingleton().UnlockAchievement(eAchievement.SolarPower);
        break;
      case TowerClass.Gen_04:
        // Fusion Power Bought
        Achievements.GetSingleton().UnlockAchievement(eAchievement.FusionPower);
        break;
      case TowerClass.Weapon_15:
        // Freezer
        Achievements.GetSingleton().UnlockAchievement(eAchievement.Freezer);
        break;
      case TowerClass.Weapon_21:
        // Plasma Rain
        Achievements.GetSingleton().UnlockAchievement(eAchievement.PlasmaRain);
        break;
      case TowerClass.Weapon_29:
        // Fire Rain
        Achievements.GetSingleton().UnlockAchievement(eAchievement.FireRain);
        break;
    }

    FireClass   fireClass = TowerProperties.GetSingleton().GetFireClass(towerClass);
    switch(fireClass) {
      case FireClass.Laser:
        if(TowerAvailability.GetSingleton().IsAllWeaponsBoughtForFireClass(fireClass)) {
          Achievements.GetSingleton().UnlockAchievement(eAchievement.LaserStocked);
        }
        break;
      case FireClass.Electric:
        if(TowerAvailability.GetSingleton().IsAllWeaponsBoughtForFireClass(fireClass)) {
          Achievements.GetSingleton().UnlockAchievement(eAchievement.ElectricStocked);
        }
        break;
      case FireClass.Flame:
        if(TowerAvailability.GetSingleton().IsAllWeaponsBoughtForFireClass(fireClass)) {
          Achievements.GetSingleton().UnlockAchievement(eAchievement.FlameStocked);
        }
        break;
      case FireClass.Plasma:
        if(TowerAvailability.GetSingleton().IsAllWeaponsBoughtForFireClass(fireClass)) {
          Achievements.GetSingleton().UnlockAchievement(eAchievement.PlasmaStocked);
        }
        break;
      case FireClass.Sonic:
        if(TowerAvailability.GetSingleton().IsAllWeaponsBoughtForFireClass(fireClass)) {
          Achievements.GetSingleton().UnlockAchievement(eAchievement.SonicStocked);
        }
        break;
    }
    AchievementData.GetSingleton().SaveAchievementData();
  }
  #endregion
  #region Public Methods
  public void SetTowerAlmanacUpdateDelegate(UpdateTowerAlmanacDelegate updateTowerAction) {
    UpdateTowerSelectGrid = updateTowerAction;
  }

  /// <summary>
  /// Pool callback that snaps a model to the display parent's position with identity rotation and
  /// parents it there, so the spin in Update starts from a known pose.
  /// </summary>
  public void ActivateTower(GameObject towerObject) {
    towerObject.transform.position = m_TowerParent.transform.position;
    towerObject.transform.rotation = Quaternion.identity;
    towerObject.transform.parent = m_TowerParent.transform;
  }

  /// <summary>
  /// Shows the first tower and selects its item but sets no animation time, so the bars move only
  /// once something sets m_TimeLevelChange, such as OnArmoryPanelBroughtIn.
  /// </summary>
  public void SelectFirstItem() {
    ListItemData    data    = (ListItemData)m_ListTowers.GetItem(0).Data;
    SetTowerClass(data.TowerType, 0);
    m_ListTowers.SetSelectedItem(0);
    m_ListTowers.ScrollToItem(0, 0.5f);
  }

  /// <summary>
  /// Saves availability and progress first, runs the grid callback only when availability is dirty
  /// and a callback is set, then swaps panels.
  /// </summary>
  public void OnSelectBackBtn() {
    TowerAvailability.GetSingleton().SaveTowerData();
    LevelProgress.GetSingleton().SaveProgressData();

    // Check to see if any tower availability changed
    if(TowerAvailability.GetSingleton().IsDirty) {
      // Update state
      if(UpdateTowerSelectGrid != null) {
        UpdateTowerSelectGrid();
      }
    }

    // Detaches OnArmoryPanelBroughtIn from the forward transition before the panels swap.
    PanelOwner.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).RemoveTransitionEndDelegate(OnArmoryPanelBroughtIn);

    PanelOwner.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
    PanelReturn.StartTransition(UIPanelManager.SHOW_MODE.BringInBack);
  }

  public void OnSelectListItem() {
    ListItemData    itemData    = (ListItemData)m_ListTowers.SelectedItem.Data;
    // Picking the item already shown is ignored; otherwise the old model is recycled before
    // SetTowerClass replaces m_CurrentSelect, and the blend restarts from the current bar values.
    if(m_CurrentSelect != itemData) {
      TowerClass      towerClass  = itemData.TowerType;

      if(towerClass != TowerClass.Null) {
        DeactivateElements();
        SetTowerClass(towerClass, itemData.ListIndex);

        // Start transitioning levels
        m_TimeLevelChange = ChangeDuration;
      }
      else {
        Debug.LogWarning("TowerAlmanac.OnSelectListItem() Found TowerClass.Null");
      }

      // Cache selected data item
      m_CurrentSelect = itemData;
    }
  }

  /// <summary>
  /// m_CurrentSelect is used without a check, so a tower must be selected, and the button enabled
  /// by TryBuyButtonNormal, before this runs.
  /// </summary>
  public void OnSelectBuyBtn() {
    TowerClass  towerClass  =  m_CurrentSelect.TowerType;

    uint  marketPrice = TowerProperties.GetSingleton().GetMarketPrice( towerClass );

    // Deduct price from collectables
    LevelProgress.GetSingleton().ReduceTotalCollectables(marketPrice);

    // Update collections text count
    UpdateTotalCollectsDisplay();

    // Marked Sold before CheckTowerBoughtAchievements, which asks TowerAvailability whether every
    // weapon of the fire class is bought.
    TowerAvailability.GetSingleton().SetTowerState(towerClass, TowerState.Sold);

    int   index = m_CurrentSelect.ListIndex;
    PackedSprite sprite = m_ListItemStates[index];
    SetTowerStateSprite(sprite, TowerState.Sold);

    // Disable button from further purchases
    SetBuyButtonDisabled();

    AnalyticsData.GetSingleton().LogTowerPurchased(towerClass);

    CheckTowerBoughtAchievements(towerClass);
  }

  /// <summary>
  /// Restarts the bar blend once the panel is shown, animating toward the targets set by the last
  /// SetTowerClass.
  /// </summary>
  public void OnArmoryPanelBroughtIn(EZTransition ezTransition) {
    m_TimeLevelChange = ChangeDuration;
  }

  /// <summary>
  /// The model goes back to its pool, all bars and targets are zeroed and the list scrolls to the
  /// top.
  /// </summary>
  public void OnArmoryPanelDismissed(EZTransition ezTransition) {
    DeactivateElements();
    ResetValues();
    m_ListTowers.ScrollListTo(0.0f);
  }
  #endregion
}
