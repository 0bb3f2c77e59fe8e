/*
 * Builds the level's hexagon grid on the sphere from map data. LoadMap pulls enemy paths and the
 * towerable, path and dummy cell lists from the MapLoader singleton and stamps each region's type.
 * DisplayTilesOnMap then walks every ring and asks the EarthControl singleton to spawn the
 * matching tile prefab, so it must run after LoadMap. Enemy paths are kept as cell lists indexed
 * by path number and served either as cells or as world positions.
 */
using System.Collections.Generic;
using UnityEngine;


public class LevelMap : HexagonMap.HexagonMapBase
{
    // Map's physical data
    private List<List<HexagonMap.HexaCell>> m_EnemyPathList = new List<List<HexagonMap.HexaCell>>();

    public LevelMap(float radius, Vector3 origin, float angle, int ringCount)
        : base(radius, origin, angle, ringCount)
    {

    }

    public void LoadMap()
    {
        // Load map data
        LoadMapData();
    }

    public void DisplayTilesOnMap()
    {
        foreach (List<HexagonMap.HexagonRegion> ring in m_HexaGrid)
        {
            foreach (HexagonMap.HexagonRegion region in ring)
            {
                // Regions of any type not listed below get no tile; Towered shares the towerable
                // tile, so a cell looks the same before and after a tower is placed on it.
                switch (region.GetRegionType())
                {
                    case HexagonMap.RegionType.Dummy:
                        EarthControl.GetSingleton().CreateDefaultTileOnSurface(region.Center, region.Orientation);
                        break;

                    case HexagonMap.RegionType.EnemyPath:
                        EarthControl.GetSingleton().CreatePathTileOnSurface(region.Center, region.Orientation);
                        break;

                    case HexagonMap.RegionType.Towerable:
                    case HexagonMap.RegionType.Towered:
                        EarthControl.GetSingleton().CreateTowerableTileOnSurface(region.Center, region.Orientation);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Appends to the caller's list without clearing it; on a bad index the caller's reference is
    /// set to null instead.
    /// </summary>
    public void GetEnemyPathPositions(ref List<Vector3> pointList, int index)
    {
        if (index >= 0 && index < m_EnemyPathList.Count)
        {
            List<HexagonMap.HexaCell> cellList = m_EnemyPathList[index];

            foreach (HexagonMap.HexaCell cell in cellList)
            {
                Vector3 position;
                // Cells whose position lookup fails are skipped, so the result can hold fewer
                // points than the path has cells.
                if (GetPositionByIndex(cell.Latitude, cell.Longitude, out position))
                {
                    pointList.Add(new Vector3(position.x, position.y, position.z));
                }
            }
        }
        else
        {
            pointList = null;
            Debug.LogError("LevelMap.GetEnemyPathPositions() : invalid path index '" + index + "'.");
        }
    }

    public void GetEnemyPathCells(ref List<HexagonMap.HexaCell> cellList, int index)
    {
        if (index >= 0 && index < m_EnemyPathList.Count)
        {
            // Hands back the stored list itself, so any change the caller makes alters the path
            // kept here.
            cellList = m_EnemyPathList[index];
        }
        else
        {
            cellList = null;
            Debug.LogError("LevelMap.GetEnemyPathCells() : invalid path index '" + index + "'.");
        }
    }

    void SetRegionType(int latitude, int longitude, HexagonMap.RegionType type)
    {
        HexagonMap.HexagonRegion region;
        // Cells outside the grid are ignored without a warning.
        if (GetRegionByIndex(latitude, longitude, out region))
        {
            region.SetRegionType(type);
        }
    }

    void SetRegionType(HexagonMap.HexaCell cell, HexagonMap.RegionType type)
    {
        SetRegionType(cell.Latitude, cell.Longitude, type);
    }

    /// <summary>
    /// Types are applied towerable, then path, then dummy, so a cell found in several lists keeps
    /// the last one; a cell in both the towerable and dummy lists ends up Dummy. Paths are added
    /// without clearing the list, so loading twice doubles them.
    /// </summary>
    void LoadMapData()
    {
        // Load the enemy paths
        for (int i = 0; i < MapLoader.GetSingleton().GetEnemyPathCount(); ++i)
        {
            List<HexagonMap.HexaCell> pathList = MapLoader.GetSingleton().GetEnemyPath(i);
            m_EnemyPathList.Add(pathList);
        }

        // Load towerable cells
        List<HexagonMap.HexaCell> cellList = MapLoader.GetSingleton().GetTowerables();
        foreach (HexagonMap.HexaCell cell in cellList)
        {
            SetRegionType(cell, HexagonMap.RegionType.Towerable);
        }
        

        // Load with path tiles
        cellList = MapLoader.GetSingleton().GetPathTiles();
        foreach (HexagonMap.HexaCell cell in cellList)
        {
            SetRegionType(cell, HexagonMap.RegionType.EnemyPath);
        }

        // Set the dummy tiles
        cellList = MapLoader.GetSingleton().GetDummyTiles();
        foreach (HexagonMap.HexaCell cell in cellList)
        {
            SetRegionType(cell, HexagonMap.RegionType.Dummy);
        }
    }
}
