using UnityEngine;

/// <summary>
/// Tower enumeration.
/// </summary>
public enum TowerClass
{
    /// <summary>
    /// Members have no explicit values, so each value is its position; inserting or reordering
    /// shifts every later value, including any saved or serialized ones.
    /// </summary>
    Gen_01,
    Gen_02,
    Gen_03,
    Gen_04,
    Weapon_01,
    Weapon_02,
    Weapon_03,
    Weapon_04,
    Weapon_05,
    Weapon_06,
    Weapon_07,
    Weapon_08,
    Weapon_09,
    Weapon_10,
    Weapon_11,
    Weapon_12,
    Weapon_13,
    Weapon_14,
    Weapon_15,
    Weapon_16,
    Weapon_17,
    Weapon_18,
    Weapon_19,
    Weapon_20,
    Weapon_21,
    Weapon_22,
    Weapon_23,
    Weapon_24,
    Weapon_25,
    Weapon_26,
    Weapon_27,
    Weapon_28,
    Weapon_29,
    Weapon_30,

    /// <summary>
    /// Null comes last, so it equals the count of real tower kinds (34) and can bound loops over
    /// them.
    /// </summary>
    Null, // nothing
}

/// <summary>
/// Tower state enumeration.
/// </summary>
public enum TowerState
{
    Sold,
    Unlocked,
    Locked,

    /// <summary>
    /// Placed after the real states, so it never takes the default value 0.
    /// </summary>
    Null, // nothing
}

/// <summary>
/// Tower upgrade enumeration.
/// </summary>
public enum TowerUpgrade
{
    /// <summary>
    /// Null comes first, so it is the default value 0 and a fresh upgrade field reads as no
    /// upgrade.
    /// </summary>
    Null, // nothing

    Output_Level1,
    Output_Level2,
    Attack_Level1,
    Attack_Level2,
    Range_Level1,
    Range_Level2,
}


/// <summary>
/// Tower Upgrade Delegate.
/// </summary>
public delegate void TowerUpgradeDelegate();

/// <summary>
/// Update Tower Almanac Delegate.
/// </summary>
public delegate void UpdateTowerAlmanacDelegate();
