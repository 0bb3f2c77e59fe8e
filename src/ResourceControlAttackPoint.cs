using UnityEngine;

/// <summary>
/// Where an enemy stops to attack the battery.
/// </summary>
public partial class ResourceControl
{
    /// <summary>
    /// The ground point on the battery tile's edge facing the given cell: halfway between the
    /// cell's centre and the battery's. Returns false if either cell has no position.
    /// </summary>
    private bool GetAttackPointFromCell(HexagonMap.HexaCell cell, out Vector3 position)
    {
        Vector3 batteryPosition;
        Vector3 cellPosition;
        position = Vector3.zero;

        if (!EarthControl.GetSingleton().GetPositionByCell(m_Battery.Properties.Cell, out batteryPosition)
            || !EarthControl.GetSingleton().GetPositionByCell(cell, out cellPosition)) {
            return false;
        }

        position = Vector3.Lerp(batteryPosition, cellPosition, 0.5f);
        return true;
    }
}
