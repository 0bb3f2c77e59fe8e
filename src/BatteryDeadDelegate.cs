/// <summary>
/// Called when a battery has lost all its energy.
/// </summary>
public delegate void BatteryDeadDelegate();
