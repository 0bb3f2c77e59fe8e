/*
 * Fills the weapon tower stats panel and manages its two upgrade paths, attack and range.
 * SetSelectedTower stores the tower and shows its cost, recycle value, three normalized stat bars
 * and fire class. SetUpgrades then sets up both upgrade buttons from the tower's current upgrade.
 * Each enabled button gets a callback that upgrades the tower, spends the cost stored when the
 * button was set, and reruns SetUpgrades and the bars. OnResourcesIncreased reruns SetUpgrades so
 * that buttons disabled for lack of resources can become available.
 */
using UnityEngine;

public class WeaponOptions : TowerOptionBase
{
    private UIProgressBar m_LevelAttack = null;
    private UIProgressBar m_LevelRange = null;
    private UIProgressBar m_LevelRate = null;

    private SpriteText m_TextFireClass = null;

    private TowerUpgradeBtn m_UpgradeAttack = null;
    private TowerUpgradeBtn m_UpgradeRange = null;
    // The range button's cost; m_UpgradeCost is the attack button's.
    private uint m_RangeUpgradeCost;

    /// <summary>
    /// The upgrade region spans from the attack button's top-left corner to the range button's
    /// bottom-right corner.
    /// </summary>
    public override Vector3 UpgradeBtnTopLeft
    {
        get { return m_UpgradeAttack.TopLeft; }
    }

    public override Vector3 UpgradeBtnBottomRight
    {
        get { return m_UpgradeRange.BottomRight; }
    }

    protected override void Awake()
    {
        base.Awake();

        GameObject objAttack = transform.FindChild("LevelAttack").gameObject;
        if(objAttack != null)
        {
            m_LevelAttack = objAttack.GetComponent<UIProgressBar>();
        }

        GameObject objRange = transform.FindChild("LevelRange").gameObject;
        if(objRange != null)
        {
            m_LevelRange = objRange.GetComponent<UIProgressBar>();
        }

        GameObject objRate = transform.FindChild("LevelRate").gameObject;
        if(objRate != null)
        {
            m_LevelRate = objRate.GetComponent<UIProgressBar>();
        }

        GameObject objText = transform.FindChild("TxtFireClass").gameObject;
        if(objText != null)
        {
            m_TextFireClass = objText.GetComponent<SpriteText>();
        }

        GameObject objUpAttack = transform.FindChild("BtnUpgradeAttack").gameObject;
        m_UpgradeAttack = objUpAttack.GetComponent<TowerUpgradeBtn>();

        GameObject objUpRange = transform.FindChild("BtnUpgradeRange").gameObject;
        m_UpgradeRange = objUpRange.GetComponent<TowerUpgradeBtn>();
    }

    // Use this for initialization
    protected override void Start()
    {
        // Both buttons start as enabled level-one buttons with zero cost and no callback, so a
        // press before a tower is selected only logs a warning.
        m_UpgradeAttack.SetLevel1(0, null);
        m_UpgradeRange.SetLevel1(0, null);
    }

    /// <summary>
    /// Chooses the state of both buttons from the tower's single upgrade value. For example,
    /// Attack_Level1 offers the second attack level and the first range level. A path at level 2 is
    /// disabled with a blank cost, and any other value leaves the buttons unchanged.
    /// </summary>
    private void SetUpgrades(TowerClass towerClass, TowerUpgrade upgrade)
    {
        switch(upgrade)
        {
            case TowerUpgrade.Null:
                EnableAttackUpgrade1(towerClass);
                EnableRangeUpgrade1(towerClass);
                break;

            case TowerUpgrade.Attack_Level1:
                EnableAttackUpgrade2(towerClass);
                EnableRangeUpgrade1(towerClass);
                break;

            case TowerUpgrade.Attack_Level2:
                m_UpgradeAttack.DisableLevel2(0);
                EnableRangeUpgrade1(towerClass);
                break;

            case TowerUpgrade.Range_Level1:
                EnableAttackUpgrade1(towerClass);
                EnableRangeUpgrade2(towerClass);
                break;

            case TowerUpgrade.Range_Level2:
                EnableAttackUpgrade1(towerClass);
                m_UpgradeRange.DisableLevel2(0);
                break;
        }
    }

    /// <summary>
    /// The cost is stored before the resource check so that the callback later spends exactly the
    /// amount the button shows.
    /// </summary>
    private void EnableAttackUpgrade1(TowerClass towerClass)
    {
        m_UpgradeCost = TowerProperties.GetSingleton().GetUpgradeCost1(towerClass);

        if(ResourceControl.GetSingleton().HasEnoughResources(m_UpgradeCost))
        {
            m_UpgradeAttack.SetLevel1(m_UpgradeCost, new TowerUpgradeDelegate(UpgradeWeaponAttack));
        }
        else
        {
            m_UpgradeAttack.DisableLevel1(m_UpgradeCost);
        }
    }

    private void EnableAttackUpgrade2(TowerClass towerClass)
    {
        m_UpgradeCost = TowerProperties.GetSingleton().GetUpgradeCost2(towerClass);

        if(ResourceControl.GetSingleton().HasEnoughResources(m_UpgradeCost))
        {
            m_UpgradeAttack.SetLevel2(m_UpgradeCost, new TowerUpgradeDelegate(UpgradeWeaponAttack));
        }
        else
        {
            m_UpgradeAttack.DisableLevel2(m_UpgradeCost);
        }
    }

    private void EnableRangeUpgrade1(TowerClass towerClass)
    {
        // Both paths read the same level cost for a tower class; only the field holding it
        // differs.
        m_RangeUpgradeCost = TowerProperties.GetSingleton().GetUpgradeCost1(towerClass);
        
        if(ResourceControl.GetSingleton().HasEnoughResources(m_RangeUpgradeCost))
        {
            m_UpgradeRange.SetLevel1(m_RangeUpgradeCost, new TowerUpgradeDelegate(UpgradeWeaponRange));
        }
        else
        {
            m_UpgradeRange.DisableLevel1(m_RangeUpgradeCost);
        }
    }

    private void EnableRangeUpgrade2(TowerClass towerClass)
    {
        m_RangeUpgradeCost = TowerProperties.GetSingleton().GetUpgradeCost2(towerClass);
        
        if(ResourceControl.GetSingleton().HasEnoughResources(m_RangeUpgradeCost))
        {
            m_UpgradeRange.SetLevel2(m_RangeUpgradeCost, new TowerUpgradeDelegate(UpgradeWeaponRange));
        }
        else
        {
            m_UpgradeRange.DisableLevel2(m_RangeUpgradeCost);
        }
    }

    #region Delegate methods
    /// <summary>
    /// The order matters. The tower is upgraded first, then resources are spent, then SetUpgrades
    /// re-checks both buttons against the reduced total, and finally both bars refresh.
    /// </summary>
    private void UpgradeWeaponAttack()
    {
        m_SelectedTower.UpgradeAttack();
        ResourceControl.GetSingleton().ReduceResources(m_UpgradeCost);

        SetUpgrades(m_SelectedTower.TowerClass, m_SelectedTower.TowerUpgrade);

        m_LevelAttack.Value = m_SelectedTower.WeaponAttackNormalized;
        m_LevelRange.Value = m_SelectedTower.WeaponRangeNormalized;
    }

    private void UpgradeWeaponRange()
    {
        m_SelectedTower.UpgradeRange();
        ResourceControl.GetSingleton().ReduceResources(m_RangeUpgradeCost);

        SetUpgrades(m_SelectedTower.TowerClass, m_SelectedTower.TowerUpgrade);

        m_LevelRange.Value = m_SelectedTower.WeaponRangeNormalized;
        m_LevelAttack.Value = m_SelectedTower.WeaponAttackNormalized;
    }
    #endregion

    public override void SetSelectedTower(ITower tower)
    {
        m_SelectedTower = tower;

        // SetCostRecycle and m_SelectedTower come from the base panel class.
        SetCostRecycle(tower.Cost, tower.RecycleValue);

        m_LevelAttack.Value = tower.WeaponAttackNormalized;
        m_LevelRange.Value = tower.WeaponRangeNormalized;
        m_LevelRate.Value = tower.WeaponRateNormalized;

        m_TextFireClass.Text = tower.WeaponFireClass;

        SetUpgrades(tower.TowerClass, tower.TowerUpgrade);
    }

    /// <summary>
    /// Without a selected tower there are no buttons to re-check.
    /// </summary>
    public override void OnResourcesIncreased()
    {
        if(m_SelectedTower != null)
        {
            SetUpgrades(m_SelectedTower.TowerClass, m_SelectedTower.TowerUpgrade);
        }
    }
}
