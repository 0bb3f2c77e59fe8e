/*
 * Shows one tower's statistics on a panel, in either a weapon layout or a generator layout. Awake
 * caches the parent panel, the named child widgets and the two label groups once. Each public
 * setter then hides the other tower type's widgets, shows its own, fills the shared cost and
 * recycle texts, and writes the type-specific values. The show, hide and set methods all use the
 * cached fields, so Awake must run before any of them is called.
 */
using UnityEngine;

public class TowerStats : MonoBehaviour
{
    /// <summary>
    /// The panel on the parent object, which OnSelectBackBtn dismisses.
    /// </summary>
    private UIPanel m_ThisPanel = null;

    #region Weapon GUI objects
    private UIProgressBar m_AttackLevel = null;
    private UIProgressBar m_RangeLevel = null;
    private UIProgressBar m_RateLevel = null;
    private SpriteText m_FireclassText = null;
    #endregion

    #region Generator GUI objects
    private UIProgressBar m_OutputLevel = null;
    #endregion

    #region Generic GUI objects for all types of towers
    private GameObject m_WeaponStatLabels = null;
    private GameObject m_GeneratorStatLabels = null;
    private SpriteText m_CostText = null;
    private SpriteText m_RecycleText = null;
    #endregion

    public UIPanel TowerGridPanel = null;   // needed for the Back button

    private void Awake()
    {
        // The UIPanel is read from the parent, so this script has to sit on a child of the panel
        // it belongs to.
        GameObject parentObject = transform.parent.gameObject;
        m_ThisPanel = parentObject.GetComponent<UIPanel>();

        GameObject child;
        // Widgets are found by exact child name under this transform, so renaming a child in the
        // scene breaks this lookup.
        child = transform.FindChild("LevelAttack").gameObject;
        if (child != null)
        {
            m_AttackLevel = child.GetComponent<UIProgressBar>();
        }
        child = transform.FindChild("LevelRange").gameObject;
        if (child != null)
        {
            m_RangeLevel = child.GetComponent<UIProgressBar>();
        }
        child = transform.FindChild("LevelRate").gameObject;
        if (child != null)
        {
            m_RateLevel = child.GetComponent<UIProgressBar>();
        }
        child = transform.FindChild("LevelOutput").gameObject;
        if (child != null)
        {
            m_OutputLevel = child.GetComponent<UIProgressBar>();
        }
        child = transform.FindChild("TxtCost").gameObject;
        if (child != null)
        {
            m_CostText = child.GetComponent<SpriteText>();
        }
        child = transform.FindChild("TxtRecycle").gameObject;
        if (child != null)
        {
            m_RecycleText = child.GetComponent<SpriteText>();
        }
        child = transform.FindChild("TxtFireclass").gameObject;
        if (child != null)
        {
            m_FireclassText = child.GetComponent<SpriteText>();
        }
        // The label groups are kept as whole GameObjects so that each set of captions can be
        // switched on or off in one call.
        m_WeaponStatLabels = transform.FindChild("LabelsWeapon").gameObject;
        m_GeneratorStatLabels = transform.FindChild("LabelsGenerator").gameObject;
    }

    #region Methods related to hiding and unhiding the tower type related GUI elements
    private void HideWeaponGui()
    {
        if (m_WeaponStatLabels.active)
        {
            m_WeaponStatLabels.SetActiveRecursively(false);
        }
        if (m_AttackLevel.gameObject.active)
        {
            m_AttackLevel.gameObject.SetActiveRecursively(false);
            m_RangeLevel.gameObject.SetActiveRecursively(false);
            m_RateLevel.gameObject.SetActiveRecursively(false);
            m_FireclassText.gameObject.SetActiveRecursively(false);
        }
    }

    private void ShowWeaponGui()
    {
        if (!m_WeaponStatLabels.active)
        {
            m_WeaponStatLabels.SetActiveRecursively(true);
        }
        if (!m_AttackLevel.gameObject.active)
        {
            m_AttackLevel.gameObject.SetActiveRecursively(true);
            m_RangeLevel.gameObject.SetActiveRecursively(true);
            m_RateLevel.gameObject.SetActiveRecursively(true);
            m_FireclassText.gameObject.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Mirrors HideWeaponGui for the generator label group and the output bar.
    /// </summary>
    private void HideGeneratorGui()
    {
        if (m_GeneratorStatLabels.active)
        {
            m_GeneratorStatLabels.SetActiveRecursively(false);
        }
        if (m_OutputLevel.gameObject.active)
        {
            m_OutputLevel.gameObject.SetActiveRecursively(false);
        }
    }

    private void ShowGeneratorGui()
    {
        if (!m_GeneratorStatLabels.active)
        {
            m_GeneratorStatLabels.SetActiveRecursively(true);
        }
        if (!m_OutputLevel.gameObject.active)
        {
            m_OutputLevel.gameObject.SetActiveRecursively(true);
        }
    }
    #endregion

    /// <summary>
    /// Both values are shown as plain integers, so a cost of 150 appears as "150".
    /// </summary>
    private void SetCostRecycle(uint cost, uint recycle)
    {
        m_CostText.Text = cost.ToString();
        m_RecycleText.Text = recycle.ToString();
    }

    /// <summary>
    /// event handler for the back button
    /// </summary>
    public void OnSelectBackBtn()
    {
        // Brings the grid panel back in and dismisses this panel at the same time, so control
        // returns to the tower grid.
        TowerGridPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInBack);
        m_ThisPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
    }

    /// <summary>
    /// Set the GUI properties at for bascally all towers
    /// </summary>
    /// <param name="cost">Purchase cost of the tower</param>
    /// <param name="recycle">How much credits will be retrned to the player when the tower is recycled</param>
    /// <param name="attack">Weapon towers only - damage dealt per bullet</param>
    /// <param name="range">Weapon towers only - range the weapon is effective</param>
    /// <param name="rate">Weapon towers only - consecutive time between firing bullets</param>
    /// <param name="fireType">Weapon towers only - Type of the tower that this weapon is</param>
    public void SetWeaponStats(uint cost, uint recycle, float attack, float range, float rate, FireClass fireType)
    {
        // The generator widgets are hidden before the weapon widgets are shown, so switching from
        // a generator to a weapon leaves only weapon stats visible.
        HideGeneratorGui();
        ShowWeaponGui();

        SetCostRecycle(cost, recycle);

        m_AttackLevel.Value = attack;
        m_RangeLevel.Value = range;
        m_RateLevel.Value = rate;
        // The fire class is not shown as the enum name. Its display text comes from the
        // TowerProperties singleton.
        m_FireclassText.Text = TowerProperties.GetSingleton().GetFireClassString(fireType);
    }

    public void SetGeneratorStats(uint cost, uint recycle, float output)
    {
        // Hides the weapon widgets, in the reverse order of SetWeaponStats, so a panel that last
        // showed a weapon switches cleanly to the generator layout.
        HideWeaponGui();
        ShowGeneratorGui();

        SetCostRecycle(cost, recycle);

        // Output is written straight to the bar's Value, with no scaling done here.
        m_OutputLevel.Value = output;
    }
};
