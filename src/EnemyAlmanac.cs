/*
 * Shows one alien at a time from a scroll list of AlienCount entries, spinning its display model
 * and animating attack, armor and speed bars toward values from EnemyProperties. Each list item
 * carries its alien index as Data, and that index picks the pool, the glow sprite and the
 * EnemyProperties entry. Selecting an item recycles the current model, calls SetEnemyClass and
 * restarts the ChangeDuration blend that Update runs. Dismissing the panel clears the model and
 * zeroes the bars.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyAlmanac : MonoBehaviour {
  public UIProgressBar  LevelAttack     = null;
  public UIProgressBar  LevelArmor      = null;
  public UIProgressBar  LevelSpeed      = null;
  public SpriteText     TextDescription = null;
  public UIPanel        PanelOwner      = null;
  public UIPanel        PanelReturn     = null;
  public GameObject     LitemAlienPrefab;
  /// <summary>
  /// One display prefab per alien index; pool i is built from element i.
  /// </summary>
  public GameObject[]   DisplayAliensPrefab = new GameObject[AlienCount];
  private GameObject    m_AlienParent     = null;
  private GameObject    m_AlienSelected   = null;
  private ObjectPool[]  m_AlienPools      = null;
  private UIScrollList  m_ListAliens      = null;
  /// <summary>
  /// Index of the alien on display, or -1 when none is; DeactivateElements uses it to find the pool
  /// and glow to reset.
  /// </summary>
  private int           m_CurrentId       = -1;
  private float         m_AttackStart     = 0.0f;
  private float         m_AttackEnd       = 0.0f;
  private float         m_ArmorStart      = 0.0f;
  private float         m_ArmorEnd        = 0.0f;
  private float         m_SpeedStart      = 0.0f;
  private float         m_SpeedEnd        = 0.0f;
  /// <summary>
  /// Seconds left in the bar blend; Update keeps blending while it is not negative.
  /// </summary>
  private float         m_TimeLevelChange = 0.0f;
  private readonly float  TurnSpeed        = -40.0f;
  private readonly float  ChangeDuration   = 0.6f;
  private static readonly int AlienCount   = 8;
  #region SpriteIcons
  private List<PackedSprite>    m_ListItemGlows;
  #endregion
  #region MonoBehavior Methods
  private void Awake() {
    m_AlienPools = new ObjectPool[ AlienCount ];

    GameObject go = transform.FindChild("AlienDisplay").gameObject;
    if(go != null) {
      m_AlienParent = go;
    }

    go = transform.FindChild("ListAlienSelect").gameObject;
    if(go != null) {
      m_ListAliens = go.GetComponent<UIScrollList>();
    }
  }

  /// <summary>
  /// Pools are built before the list items; each item's Data is its loop index boxed as an int,
  /// which OnSelectListItem casts back.
  /// </summary>
  private void Start() {
    for(int i=0; i < AlienCount; i++) {
      m_AlienPools[i] = new ObjectPool(DisplayAliensPrefab[i], 0, true, ActivateAlien);
    }

    m_ListItemGlows = new List<PackedSprite>();

    // Add aliens to the selection list
    for(int i=0; i < AlienCount; i++) {
      UIListItem    item  = (UIListItem)m_ListAliens.CreateItem(LitemAlienPrefab);
      item.Data           = i;
      SetItemAlienIcon(item, i);

      // Grab icon tower onbject
      GameObject    iconObject  = item.gameObject.transform.FindChild("IconBackglow").gameObject;
      // Glows are added in item order, so every item needs an IconBackglow child for index i to
      // match alien i.
      if(iconObject) {
        m_ListItemGlows.Add(iconObject.GetComponent<PackedSprite>());
      }
    }

    // Create delegates for finishing panel transitions
    PanelOwner.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).AddTransitionEndDelegate(OnAlmanacPanelDismissed);

    ResetValues();

    m_TimeLevelChange = 0.0f;
    m_AlienSelected   = null;
    m_CurrentId       = -1;
  }

  private void Update() {
    if(m_AlienSelected != null) {
      float amount = TurnSpeed * Time.deltaTime;
      m_AlienSelected.transform.Rotate(Vector3.up, amount);
    }

    // With a 0.6 s duration and 0.15 s gone the blend is 0.25, so each bar sits a quarter of the
    // way from start to end; on the last frame the time passes zero, Mathf.Lerp clamps the blend
    // to 1 and the bars settle on their targets.
    if(m_TimeLevelChange >= 0) {
      m_TimeLevelChange -= Time.deltaTime;
      float  blend  = (ChangeDuration - m_TimeLevelChange) / ChangeDuration;
      float  attack = Mathf.Lerp(m_AttackStart, m_AttackEnd, blend);
      float  armor  = Mathf.Lerp(m_ArmorStart, m_ArmorEnd, blend);
      float  speed  = Mathf.Lerp(m_SpeedStart, m_SpeedEnd, blend);

      LevelAttack.Value = attack;
      LevelArmor.Value = armor;
      LevelSpeed.Value = speed;
    }
  }
  #endregion
  #region Internal Methods
  private void ActivateElements(int id) {
    m_AlienSelected = m_AlienPools[id].Spawn();

    // Set tower icon backglow
    PackedSprite sprite = m_ListItemGlows[id];
    sprite.SetUVs(sprite.animations[0].GetFrame(1).uvs);
  }

  private void DeactivateElements() {
    if(m_AlienSelected != null) {
      m_AlienPools[ m_CurrentId ].Recycle( m_AlienSelected );
      m_AlienSelected = null;

      // Set tower icon backglow
      PackedSprite sprite = m_ListItemGlows[m_CurrentId];
      sprite.SetUVs(sprite.animations[0].GetFrame(0).uvs);
    }
  }

  /// <summary>
  /// The icon frame equals the alien index, so the frames of the sprite's first animation must
  /// follow alien order.
  /// </summary>
  private void SetItemAlienIcon(UIListItem item, int index) {
    // Grab icon tower onbject
    GameObject    enemyIcon   = item.gameObject.transform.FindChild("IconEnemy").gameObject;
    if(enemyIcon) {
      // Set icon state
      PackedSprite  sprite  = enemyIcon.GetComponent<PackedSprite>();
      sprite.SetUVs(sprite.animations[0].GetFrame(index).uvs);
    }
  }

  /// <summary>
  /// Captures the bars' current values as start points so a switch animates from what is shown,
  /// then sets targets from the normalized stats; m_CurrentId is updated last, after the new model
  /// is spawned.
  /// </summary>
  private void SwitchEnemyClass(int enemyId) {
    // Store current states
    m_AttackStart = LevelAttack.Value;
    m_ArmorStart  = LevelArmor.Value;
    m_SpeedStart  = LevelSpeed.Value;

    // Get target states
    m_AttackEnd = EnemyProperties.GetSingleton().GetAttackNormalized(enemyId);
    m_ArmorEnd  = EnemyProperties.GetSingleton().GetArmorNormalized(enemyId);
    m_SpeedEnd  = EnemyProperties.GetSingleton().GetSpeedNormalized(enemyId);

    // Set information
    TextDescription.Text   = EnemyProperties.GetSingleton().GetDescription(enemyId);
    ActivateElements(enemyId);
    m_CurrentId = enemyId;
  }

  private void ResetValues() {
    // Reset all levels to zero
    LevelAttack.Value = m_AttackStart = m_AttackEnd = 0.0f;
    LevelArmor.Value  = m_ArmorStart  = m_ArmorEnd  = 0.0f;
    LevelSpeed.Value  = m_SpeedStart  = m_SpeedEnd  = 0.0f;
  }
  #endregion
  #region Public Methods
  public void ActivateAlien(GameObject alienObject) {
    alienObject.transform.position  = m_AlienParent.transform.position;
    alienObject.transform.rotation  = Quaternion.identity;
    alienObject.transform.parent    = m_AlienParent.transform;
  }

  /// <summary>
  /// Switches the display, selects the matching list item and scrolls it into view; callers
  /// replacing a shown alien run DeactivateElements first, as OnSelectListItem does.
  /// </summary>
  public void SetEnemyClass(int enemyId) {
    SwitchEnemyClass(enemyId);

    m_ListAliens.SetSelectedItem(enemyId);
    m_ListAliens.ScrollToItem(enemyId, 0.5f);
  }

  public void OnSelectBackBtn() {
    PanelOwner.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).RemoveTransitionEndDelegate(OnAlmanacPanelBroughtIn);

    PanelOwner.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
    PanelReturn.StartTransition(UIPanelManager.SHOW_MODE.BringInBack);
  }

  public void OnSelectListItem() {
    int enemyId = (int)m_ListAliens.SelectedItem.Data;

    // Picking the shown alien again is ignored; otherwise the old model is recycled while
    // m_CurrentId still names it.
    if(m_CurrentId != enemyId) {
      DeactivateElements();
      SetEnemyClass(enemyId);

      // Start transitioning levels
      m_TimeLevelChange = ChangeDuration;
    }
  }

  public void OnAlmanacPanelBroughtIn(EZTransition ezTransition) {
    m_TimeLevelChange = ChangeDuration;
  }

  /// <summary>
  /// m_CurrentId goes back to -1 after recycling, so the next pick of any alien, the previous one
  /// included, is handled.
  /// </summary>
  public void OnAlmanacPanelDismissed(EZTransition ezTransition) {
    DeactivateElements();
    m_CurrentId = -1;
    ResetValues();
    m_ListAliens.ScrollListTo(0.0f);
  }
  #endregion
}
