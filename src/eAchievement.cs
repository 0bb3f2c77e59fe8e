/*
 * Lists achievements as enum values numbered from zero in declaration order, so inserting or
 * reordering a member changes the integer value of every member after it.
 */
using UnityEngine;

/// <summary>
/// Achievement enumeration.
/// </summary>
public enum eAchievement
{
    JustWarmingUp,
    OnTheChase,
    Destroyer,
    CloseCall,
    SoClose,
    Gatherer,
    LaserMaster,
    ElectricMaster,
    FlameMaster,
    PlasmaMaster,
    SonicMaster,
    WindPower,
    SolarPower,
    FusionPower,
    Freezer,
    PlasmaRain,
    FireRain,
    LaserStocked,
    ElectricStocked,
    FlameStocked,
    PlasmaStocked,
    SonicStocked,
    Survivor,
    /// <summary>
    /// The numbered members run consecutively: PerfectDefense01 has value 23 and PerfectDefense22
    /// has value 44.
    /// </summary>
    PerfectDefense01,
    PerfectDefense02,
    PerfectDefense03,
    PerfectDefense04,
    PerfectDefense05,
    PerfectDefense06,
    PerfectDefense07,
    PerfectDefense08,
    PerfectDefense09,
    PerfectDefense10,
    PerfectDefense11,
    PerfectDefense12,
    PerfectDefense13,
    PerfectDefense14,
    PerfectDefense15,
    PerfectDefense16,
    PerfectDefense17,
    PerfectDefense18,
    PerfectDefense19,
    PerfectDefense20,
    PerfectDefense21,
    PerfectDefense22
}
