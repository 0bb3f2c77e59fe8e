/*
 * Names the kinds a hexagon map region can take, numbered from zero.
 */
using UnityEngine;

namespace HexagonMap
{
    public enum RegionType {

        Dummy,
        Empty,
        EnemyPath,
        Towerable,
        Towered,
    }
}
