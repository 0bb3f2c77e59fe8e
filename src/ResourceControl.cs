/*
 * Keeps the player's resource and reward counters and owns the single battery, refreshing the GUI
 * whenever a counter changes. InitializeNew or InitializeSaved spawns the battery prefab on the
 * map region of MapLoader's first battery. It then wraps the prefab in the nested BatteryClass,
 * which maps the battery level to one of seven conditions, drives BatteryBehaviour and calls
 * NotifyBatteryDead at zero. For a saved game, InitializeSaved must run before
 * PostInitializeSaved, which restores the level that PrepareToSave copied into SavedBatteryLevel.
 * It also turns the battery's attack paths into world-space waypoint lists for enemies.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Saves the current number of energy units and the maximum size of collectables that the player can gain.
/// Controls the battery of the game, the only game object that cannot be generated during the game. 
/// </summary>
public partial class ResourceControl : MonoBehaviour, IGameControl
{// ---------- Singleton --------------------------------------------------------------------------------
    /// <summary>
    /// Returns the instance stored by Awake; before Awake runs it logs an error and returns null.
    /// </summary>
    public static ResourceControl GetSingleton()
    {
        if (m_Instance == null) {
            Debug.LogError("ResourceControl.GetSingleton() : Cannot get valid instance before initialization is done in Awake() method.");
        }
        return m_Instance;
    }
    static ResourceControl m_Instance = null;
// ##################################################################################################

    private bool m_IsInitialized;   // Indicates (together with 'MapLoader.GetSingleton() != null')
                                    // that initialization from the Begin or Resume Scene is done. 
                                    // Otherwise 'ResourceControl' cannot access needed data (for example from 'MapLoader').

    public uint ResourceCount { get { return m_ResourceCount; } }
    public uint CollectablesValue { get { return m_RewardCount; } }
    private uint m_ResourceCount;
    private uint m_RewardCount;   // Player score. A counter of collected energy units.

    /// <summary>
    /// For Saving and Loading.
    /// </summary>
    public int SavedResources
    {
        // Plain casts between the uint counters and int, without clamping.
        get { return (int)m_ResourceCount; }
        set { m_ResourceCount = (uint)value; }
    }
    public int SavedRewards
    {
        get { return (int)m_RewardCount; }
        set { m_RewardCount = (uint)value; }
    }

    /// <summary>
    /// True only in the Lowest condition, not once the battery is dead.
    /// </summary>
    public bool IsBatteryWeakest { get { return m_Battery.IsWeakestCondition; } }
    /// <summary>
    /// Integer division, so any remainder is dropped: for example, 250 rewards with a collectable
    /// value of 50 gives 5, and 270 also gives 5.
    /// </summary>
    public int CollectCount { get { return (int)m_RewardCount / EnemyControl.GetSingleton().CollectableValue; } }
    /// <summary>
    /// Compares the float level with MaxLife exactly, so any damage makes it false, while a level
    /// restored to exactly MaxLife counts as untouched.
    /// </summary>
    public bool IsBatteryUntouched { get { return m_Battery.IsBatteryUntouched; } }


// ----- Battery ------------------------------------------------------------------
    private BatteryClass m_Battery;
    private class BatteryClass
    {
        /// <summary>
        /// Taken from the battery's StartStrength; it is also the starting level.
        /// </summary>
        private readonly int MaxLife;

        private Battery m_Properties;
        private BatteryBehaviour m_Behaviour;

        public Battery Properties { get { return m_Properties; } }
        public BatteryBehaviour BatteryBehaviour { get { return m_Behaviour; } }
        public GameObject GObject { get { return m_Behaviour.gameObject; } }

        public float CurrentLevel { get { return m_CurrentLevel; } }
        public bool IsWeakestCondition
        {
            get
            {
                if (m_CurrentCondition == Condition.Lowest) {
                    return true;
                }
                return false;
            }
        }
        public bool IsBatteryUntouched
        {
            get
            {
                if (m_CurrentLevel == MaxLife) {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Amount removed by each public DamageBattery call.
        /// </summary>
        private readonly float DamageLevel = 1f;
        /// <summary>
        /// Five ascending thresholds at 1/6 to 5/6 of MaxLife; for example, MaxLife 6 gives {1, 2,
        /// 3, 4, 5}.
        /// </summary>
        private float[] m_Levels = new float[5];
        private float m_CurrentLevel;

        private enum Condition
        {
            Highest = 0,
            High,
            ModerateHigh,
            Moderate,
            Low,
            Lowest,
            Die
        }
        private Condition m_CurrentCondition;

        /// <summary>
        /// Invoked each time the condition changes to Die.
        /// </summary>
        private BatteryDeadDelegate BatteryDeadNotify;

        public BatteryClass(Battery properties, BatteryBehaviour behaviour, BatteryDeadDelegate batteryDeadMethod)
        {
            m_Properties = properties;
            m_Behaviour = behaviour;
            BatteryDeadNotify = batteryDeadMethod;

            MaxLife = m_Properties.StartStrength;
            m_CurrentLevel = MaxLife;
            m_CurrentCondition = Condition.Highest;

            // Init Battery Levels
            m_Levels[4] = MaxLife * 5f / 6f;
            m_Levels[3] = MaxLife * 4f / 6f;
            m_Levels[2] = MaxLife * 3f / 6f;
            m_Levels[1] = MaxLife * 2f / 6f;
            m_Levels[0] = MaxLife * 1f / 6f;

            // Shows full shield and full battery, matching the initial Highest condition, since
            // CheckConditionChange would not fire for it.
            SetConditionHighest();
        }

        public void DamageBattery()
        {
            DamageBattery(DamageLevel);
        }

        public void RestoreBatteryLevel(float level)
        {
            // Steps down through each threshold at or above the level first, so every condition
            // passed runs its setter, as each changes only one part.
            for (int i = m_Levels.Length - 1; i >= 0 && level <= m_Levels[i]; --i) {
                m_CurrentLevel = m_Levels[i];
                DamageBattery(0);
            }
            // Example with MaxLife 6 and level 2.5: the loop passes 5, 4 and 3 (High,
            // ModerateHigh, Moderate), stops at 2, and then 2.5 lands in Low.
            m_CurrentLevel = level;
            DamageBattery(0);
        }

        /// <summary>
        /// Picks the first threshold that the new level strictly exceeds. With MaxLife 6, each hit
        /// goes 6 Highest, 5 High, 4 ModerateHigh, 3 Moderate, 2 Low, 1 Lowest, 0 Die, so six hits
        /// end the game.
        /// </summary>
        private void DamageBattery(float damage)
        {
            m_CurrentLevel = m_CurrentLevel - damage;
            if (m_CurrentLevel > m_Levels[4]) {
                CheckConditionChange(Condition.Highest);
                return;
            }
            if (m_CurrentLevel > m_Levels[3]) {
                CheckConditionChange(Condition.High);
                return;
            }
            if (m_CurrentLevel > m_Levels[2]) {
                CheckConditionChange(Condition.ModerateHigh);
                return;
            }
            if (m_CurrentLevel > m_Levels[1]) {
                CheckConditionChange(Condition.Moderate);
                return;
            }
            if (m_CurrentLevel > m_Levels[0]) {
                CheckConditionChange(Condition.Low);
                return;
            }
            if (m_CurrentLevel > 0) {
                CheckConditionChange(Condition.Lowest);
                return;
            }
            CheckConditionChange(Condition.Die);
        }

        /// <summary>
        /// Setters run only when the condition actually changes, so repeated damage within one
        /// band, or DamageBattery(0), does not repeat visuals or the dead notification.
        /// </summary>
        private void CheckConditionChange(Condition condition)
        {
            if (m_CurrentCondition != condition) {
                m_CurrentCondition = condition;
                SwitchCondition(condition);
            }
        }

        private void SwitchCondition(Condition condition)
        {
            switch (condition) {
                case Condition.Highest:
                    SetConditionHighest();
                    break;

                case Condition.High:
                    SetConditionHigh();
                    break;

                case Condition.ModerateHigh:
                    SetConditionModerateHigh();
                    break;

                case Condition.Moderate:
                    SetConditionModerate();
                    break;

                case Condition.Low:
                    SetConditionLow();
                    break;

                case Condition.Lowest:
                    SetConditionLowest();
                    break;

                case Condition.Die:
                    SetConditionDie();
                    break;
            }
        }

        /// <summary>
        /// The setters are incremental: the first three drops step the shield down from moderate to
        /// low to off, and the battery visual changes only at Low, Lowest and Die.
        /// </summary>
        private void SetConditionHighest()
        {
            m_Behaviour.SetEnergyShieldHigh();
            m_Behaviour.SetBatteryHigh();
        }

        private void SetConditionHigh()
        {
            m_Behaviour.SetEnergyShieldModerate();
        }

        private void SetConditionModerateHigh()
        {
            m_Behaviour.SetEnergyShieldLow();
        }

        private void SetConditionModerate()
        {
            m_Behaviour.SetEnergyShieldDie();
        }

        private void SetConditionLow()
        {
            m_Behaviour.SetBatteryModerate();
        }

        private void SetConditionLowest()
        {
            m_Behaviour.SetBatteryLow();
        }

        private void SetConditionDie()
        {
            m_Behaviour.SetBatteryDie();
            BatteryDeadNotify();
        }
    }

    // This is a prefab that is only set (and not generated with some method) because it is defined just once in the game.
    public GameObject MainBatteryPrefab;    
    public float SavedBatteryLevel;
// ##################################################################################################


    // Indicates that initialization of this class has been done.
    public bool IsIntialized() { return m_IsInitialized; }

    #region IGameControl
    public void InitializeNew()
    {
        if (!EarthControl.GetSingleton().IsIntialized()) {
            Debug.LogError("ResourceControl.InitializeNew() : EarthControl should be initialized before ResourceControl.");
        }
        // A new game takes its starting resources from the map and resets the reward score to
        // zero.
        m_ResourceCount = MapLoader.GetSingleton().GetInitialResourceCount();
        m_RewardCount = 0;

        HexagonMap.HexagonRegion region;
        // Only battery 0 is used; its cell gives the hexagon region whose centre and orientation
        // place the prefab.
        Battery battery = MapLoader.GetSingleton().GetBattery(0);
        EarthControl.GetSingleton().GetHexagonRegionByCell(battery.Cell, out region);

        GameObject batteryObj = Instantiate(MainBatteryPrefab, region.Center, region.Orientation) as GameObject;
        BatteryBehaviour batteryBehaviour = batteryObj.GetComponent<BatteryBehaviour>();

        m_Battery = new BatteryClass(battery, batteryBehaviour, NotifyBatteryDead);
        m_Battery.BatteryBehaviour.SetEnergyShieldHigh();
        m_Battery.BatteryBehaviour.SetBatteryHigh();

        m_IsInitialized = true;
    }

    /// <summary>
    /// Leaves both counters as they are and the battery at full level; the saved level is applied
    /// later in PostInitializeSaved.
    /// </summary>
    public void InitializeSaved()
    {
        if (!EarthControl.GetSingleton().IsIntialized()) {
            Debug.LogError("ResourceControl.InitializeSaved() : EarthControl should be initialized before ResourceControl.");
        }

        HexagonMap.HexagonRegion region;
        Battery battery = MapLoader.GetSingleton().GetBattery(0);
        EarthControl.GetSingleton().GetHexagonRegionByCell(battery.Cell, out region);

        GameObject batteryObj = Instantiate(MainBatteryPrefab, region.Center, region.Orientation) as GameObject;
        BatteryBehaviour batteryBehaviour = batteryObj.GetComponent<BatteryBehaviour>();

        m_Battery = new BatteryClass(battery, batteryBehaviour, NotifyBatteryDead);
        m_IsInitialized = true;
    }

    #endregion IGameControl

    #region IGameControl Save/Load

    public void PrepareToSave()
    {
        // Copies the level into the public field so that it is saved with this component.
        SavedBatteryLevel = m_Battery.CurrentLevel;
    }
    #endregion

    public void PostInitializeSaved()
    {
        // Uses m_Battery, so it must follow InitializeSaved.
        m_Battery.RestoreBatteryLevel(SavedBatteryLevel);
    }


    private void Awake()
    {
        // Each Awake overwrites the static instance, so the most recent one is returned by
        // GetSingleton.
        m_Instance = this;
    }

    private void Update()
    {
    }

    public bool HasEnoughResources(uint cost)
    {
        // A cost equal to the current count counts as affordable.
        if (cost <= m_ResourceCount) {
            return true;
        }
        return false;
    }

    // Asks if we have enough resources for buidling a tower of given type
    public bool HasEnoughResources(TowerClass type)
    {
        uint cost = TowerProperties.GetSingleton().GetCost(type);
        return HasEnoughResources(cost);
    }

    // Before adding a new tower the player must approve that it has enough resources
    public void ReduceResources(TowerClass type)
    {
        uint cost = TowerProperties.GetSingleton().GetCost(type);
        ReduceResources(cost);
    }
    public void ReduceResources(uint cost)
    {
        // When the cost is too high, the count stays unchanged and only an error is logged; the
        // GUI is refreshed in either case.
        if (m_ResourceCount >= cost) {
            m_ResourceCount = m_ResourceCount - cost;
        }
        else {
            Debug.LogError("ResourceControl.ReduceResources() : Not enough resources to reduce from.");
        }
        GuiControl.GetSingleton().SetResourcesText(m_ResourceCount);
        GuiControl.GetSingleton().EnableDisableTowerButtons();
    }

    public void DamageBattery()
    {
        m_Battery.DamageBattery();
    }

    // Add given amount of collected resources
    public void IncreaseResources(uint amount)
    {
        // Unlike ReduceResources, this also refreshes the tower upgrade options.
        m_ResourceCount = m_ResourceCount + amount;
        GuiControl.GetSingleton().SetResourcesText(m_ResourceCount);
        GuiControl.GetSingleton().EnableDisableTowerButtons();
        GuiControl.GetSingleton().UpdateTowerOptionUpgrades();
    }

    // Adds given amount for collected rewards score.
    public void AddCollectables(uint amount)
    {
        m_RewardCount = m_RewardCount + amount;
        GuiControl.GetSingleton().SetCollectablesText(m_RewardCount);
    }


    public List<Vector3> GetPathToAttackPoint(Vector3 startPoint, int pathId)
    {
        // The path always begins at the caller's start point; cell waypoints follow after it.
        List<Vector3> path = new List<Vector3>();
        path.Add(startPoint);

        List<HexagonMap.HexaCell> cellList = m_Battery.Properties.GetNextAttackPath(pathId);
        SetAttackPathForCellList(cellList, path);

        return path;
    }

    /// <summary>
    /// Passed to BatteryClass as its dead delegate, so it runs when the battery enters Die.
    /// </summary>
    public void NotifyBatteryDead()
    {
        GuiControl.GetSingleton().OnGameLost();
    }

    /// <summary>
    /// With cells [A, B, C], the path gets B's and C's positions and then C's attack point,
    /// skipping A; with only [A], it gets A's attack point alone; an empty list adds nothing. A
    /// point is added only when its lookup returns true.
    /// </summary>
    private void SetAttackPathForCellList(List<HexagonMap.HexaCell> cellList, List<Vector3> path)
    {
        if (cellList.Count == 1) {
            Vector3 position;
            if (GetAttackPointFromCell(cellList[0], out position)) {
                path.Add(position);
            }
        } 
        else if (cellList.Count > 1) {
            for (int i = 1; i < cellList.Count; i++) {
                HexagonMap.HexaCell cell = cellList[i];
                Vector3 position;
                if (EarthControl.GetSingleton().GetPositionByCell(cell, out position)) {
                    path.Add(position);
                }
                if (i == cellList.Count - 1) {
                    if (GetAttackPointFromCell(cell, out position)) {
                        path.Add(position);
                    }
                }
            }
        }
    }
}
