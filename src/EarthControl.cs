using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the globe's hexagon map, the placement preview, every placed tower and the pools for
/// towers, projectiles, bullets, sonic rings and badges, and flattens towers and generators into
/// the public arrays for saving.
/// </summary>
public class EarthControl : MonoBehaviour, IGameControl, IPausable
{
    public GameObject TileDefaultPrefab;
    public GameObject TilePathPrefab;
    public GameObject TileTowerablePrefab;
    public GameObject TargetRegionPrefab;
    public GameObject TowerBadgePrefab;

    /// <summary>
    /// Indexed by TowerClass cast to int, so element order must match the enum values.
    /// </summary>
    public GameObject[] TowerPrefabs = new GameObject[34];
    public GameObject[] ProjectilePrefabs = new GameObject[2];
    public GameObject[] BulletPrefabs = new GameObject[2];
    public GameObject[] SonicPrefabs = new GameObject[1];

    /// <summary>
    /// CountTowersInScene and CountGenesInScene, not the array lengths, decide how many saved
    /// entries are restored.
    /// </summary>
    public int CountTowersInScene = 0;
    public string[] TowersInScene = new string[0];

    public int CountGenesInScene = 0;
    public Vector3[] GenesOnScene = new Vector3[0];

    private readonly float MeshRadius = 10.0f;
    private readonly float LatitudeAngleStep = 2.5f;
    private readonly int LatitudeCount = 10;
    private readonly float MinRange = 3.0f;
    private bool m_IsInitialized;
    private Vector3 m_Origin;
    private float m_RealRadius;
    private LevelMap m_HexagonMap;
    private TargetRegion m_TargetRegion;
    private Vector3 m_NewTurretPosition;
    private Quaternion m_NewTurretOrientation;
    private HexagonMap.HexaCell m_CurrentCell;
    /// <summary>
    /// Five slots, indexed by button position rather than tower class, so at most five selected
    /// towers fit.
    /// </summary>
    private ObjectPool[] m_TowerPools = new ObjectPool[5];
    private List<ITower> m_TowersInScene = new List<ITower>();
    private List<GeneratorTowerBase> m_GeneratorList;
    private ObjectPool[] m_ProjectilePools;
    private ObjectPool[] m_BulletPools;
    private ObjectPool[] m_SonicPools;
    private ObjectPool m_TowerBadgePool;
    private bool m_IsGamePaused = false;

    // Singleton instance
    static private EarthControl m_Instance = null;

    /// <summary>
    /// m_Instance is only set in Awake, so a call before then logs an error and returns null.
    /// </summary>
    static public EarthControl GetSingleton()
    {
        if (m_Instance == null)
            Debug.LogError("Surface.GetSingleton() : Cannot get valid instance before initialization is done in Awake() method.");

        return m_Instance;
    }

    public void InitializeNew()
    {
        // Initialize towers if needed.
        InitializeCommon();
        m_GeneratorList = new List<GeneratorTowerBase>();
        m_IsInitialized = true;
    }

    public void InitializeSaved()
    {
        // Initialize towers if needed.
        InitializeCommon();
        m_NewTurretPosition = Vector3.zero;
        m_NewTurretOrientation = Quaternion.identity;
        m_GeneratorList = new List<GeneratorTowerBase>();

        // Don't restore the towers until after the enemies are setup.
        
        m_IsInitialized = true;
    }

    public bool IsIntialized()
    {
        return m_IsInitialized;
    }

    /// <summary>
    /// Shared by new and saved games; the map, target region and pools must all exist before any
    /// tower is placed or restored.
    /// </summary>
    private void InitializeCommon()
    {
        // Initialize the earth.
        m_Origin = transform.position;
        float scale = transform.localScale.x;
        // Only the x scale is used, so the globe is taken to be uniformly scaled; a local scale of
        // 2 gives a radius of 2 × 10 = 20.
        m_RealRadius = scale * MeshRadius;
        m_HexagonMap = new LevelMap(m_RealRadius, m_Origin, LatitudeAngleStep, LatitudeCount);

        // Create the intial highlight mesh.
        GameObject newTarget = Object.Instantiate(TargetRegionPrefab) as GameObject;
        m_TargetRegion = newTarget.GetComponent(typeof(TargetRegion)) as TargetRegion;
        m_TargetRegion.Initialize();
        HidePlaceHolder();

        // Initialize tower variables.
        m_NewTurretPosition = Vector3.zero;
        m_NewTurretOrientation = Quaternion.identity;

        // Initialize one pool for each selected tower, indexed by its button.
        List <TowerClass> selectedTowers = GameManager.GetSingleton().SelectedTowers;
        int sizeSelectedTowers = selectedTowers.Count;

        for (int i = 0; i < sizeSelectedTowers; ++i)
        {
            // Pool slot i is the button position and j the tower class, so later lookups must map
            // TowerClass back to buttonId before touching m_TowerPools.
            int j = (int)selectedTowers[i];
            m_TowerPools[i] = new ObjectPool(TowerPrefabs[j], 3, true, ActivateTower);
        }

        // Create ObjectPools for the projectiles.
        int countProjectiles = ProjectilePrefabs.Length;
        m_ProjectilePools = new ObjectPool[countProjectiles];
        for (int idx = 0; idx < countProjectiles; ++idx)
        {
            m_ProjectilePools[idx] = new ObjectPool(ProjectilePrefabs[idx], 2, false, ActivateProjectile);
        }

        countProjectiles = BulletPrefabs.Length;
        m_BulletPools = new ObjectPool[countProjectiles];
        for (int idx = 0; idx < countProjectiles; ++idx)
        {
            m_BulletPools[idx] = new ObjectPool(BulletPrefabs[idx], 2, false, ActivateProjectile);
        }

        countProjectiles = SonicPrefabs.Length;
        m_SonicPools = new ObjectPool[countProjectiles];
        for (int idx = 0; idx < countProjectiles; ++idx)
        {
            m_SonicPools[idx] = new ObjectPool(SonicPrefabs[idx], 5, false, ActivateProjectile);
        }

        // Create an object pool for tower badges
        m_TowerBadgePool = new ObjectPool(TowerBadgePrefab, 5, false, null);

        // Load the map
        m_HexagonMap.LoadMap();
        m_HexagonMap.DisplayTilesOnMap();

        // Register this object with LevelManager so it recieves
        // notifications of game paused/resumed.
        RegisterObject();
    }

    /// <summary>
    /// With no towers or generators the previous array is left as it is; only the zero count stops
    /// it being restored.
    /// </summary>
    public void PrepareToSave()
    {
        // Store the towers
        int size = CountTowersInScene = m_TowersInScene.Count;
        if (size > 0)
        {
            TowersInScene = new string[size];
            for (int i = 0; i < size; ++i)
            {
                // Current loop iteration tower
                ITower currTower = m_TowersInScene[i];

                // Determine the buttonId that created the tower
                int buttonId = GameManager.GetSingleton().GetButtonIdForTowerClass(currTower.TowerClass);

                // Combine the tower attributes into a string
                string stringTower = TokenizeTowerAttributes(currTower.Cell, buttonId, currTower.TowerUpgrade);

                // Store the string for serialization
                TowersInScene[i] = stringTower;
            }
        }

        // Store the generators
        size = CountGenesInScene = m_GeneratorList.Count;
        if (size > 0)
        {
            GenesOnScene = new Vector3[size];

            for (int i = 0; i < size; ++i)
            {
                GeneratorTowerBase currGenerator = m_GeneratorList[i];

                float latitude = currGenerator.Cell.Latitude;
                float longitude = currGenerator.Cell.Longitude;
                float currLife = currGenerator.CurrentLife;

                // Packs the cell indices into x and y and the remaining life into z; on restore
                // x and y find the generator that z belongs to.
                GenesOnScene[i] = new Vector3(latitude, longitude, currLife);
            }
        }
    }

    public void PostInitializeSaved()
    {
        // Restoring of the towers have to be postponed until 
        // the map, as well as the enemies, are setup. 

        // Restore the towers
        int size = CountTowersInScene;

        HexagonMap.HexaCell cell;
        int buttonId;
        TowerUpgrade upgrade;
        // Entries that fail to parse are skipped silently, so fewer towers than CountTowersInScene
        // may come back.
        for (int i = 0; i < size; ++i)
        {
            if (SplitTowerAttributes(TowersInScene[i], out cell, out buttonId, out upgrade))
                RestoreTowerOnCell(cell.Latitude, cell.Longitude, buttonId, upgrade);
        }

        // Restore generators
        size = CountGenesInScene;
        for (int i = 0; i < size; ++i)
        {
            Vector3 info = GenesOnScene[i];
            float currLife = info.z;

            // Pairs each saved life with the generator on the saved cell, so a generator tower
            // that was not restored leaves the others their own lives.
            GameObject generatorObj = GetGeneratorObjectByIndex(new Vector2(info.x, info.y));
            if (generatorObj != null)
                generatorObj.GetComponent<GeneratorTowerBase>().SetStartLife(currLife);
        }

        // Check that number of genes serialized is same as generators instantiated.
        if (size != m_GeneratorList.Count)
            Debug.LogWarning("EarthControl.PostInitializeSaved() generator count on track list and saved list doesn't match.");
    }


    void Awake()
    {
        // Initialize in Awake() so everything's ready for Start(), etc.
        m_Instance = this;
    }

    void Update()
    {
        if (m_IsGamePaused)
            return;

        // Do nothing for now!
    }

    public Vector3 GetOrigin()
    {
        return m_Origin;
    }

    public float GetRadius()
    {
        return m_RealRadius;
    }

    /// <summary>
    /// The position is snapped to its cell indices first, so any point inside a tile places the
    /// tower at that tile's center.
    /// </summary>
    public bool AddTowerOnPosition(Vector3 position, int buttonId)
    {
        // Get the index of the tower
        int latitude = 0;
        int longitude = 0;

        // Convert position to index
        m_HexagonMap.GetIndexByPosition(position, out latitude, out longitude);

        return AddTowerOnCell(latitude, longitude, buttonId);
    }

    /// <summary>
    /// Only a Towerable region accepts a tower; an occupied one is Towered and makes this return
    /// false.
    /// </summary>
    public bool AddTowerOnCell(int x, int y, int buttonId)
    {
        HexagonMap.HexagonRegion currRegion;
        bool found = m_HexagonMap.GetRegionByIndex(x, y, out currRegion);

        if (found && currRegion.GetRegionType() == HexagonMap.RegionType.Towerable)
        {
            // Set up the orientation of the new turret.
            m_NewTurretPosition = currRegion.Center;
            m_NewTurretOrientation = currRegion.Orientation;

            // Set up the provisional indices for the new turret
            m_CurrentCell = new HexagonMap.HexaCell(x, y);

            // Instantiate turret object.
            GameObject newObject = m_TowerPools[buttonId].Spawn();

            // Get reference to tower
            ITower tower = newObject.GetComponent(typeof(ITower)) as ITower;

            // Reduce initial resource cost
            ResourceControl.GetSingleton().ReduceResources(tower.Cost);

            // Change region to indicate turret has been placed, not towerable.
            currRegion.SetRegionType(HexagonMap.RegionType.Towered);

            // Create the generator list
            if (!TowerProperties.GetSingleton().IsWeapon(tower.TowerClass))
                AddGeneratorCell(newObject);

            // Register in tower list for tower events.
            m_TowersInScene.Add(tower);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same placement as AddTowerOnCell, but no cost is deducted, and the saved upgrade is applied
    /// after registration.
    /// </summary>
    public void RestoreTowerOnCell(int x, int y, int buttonId, TowerUpgrade upgrade)
    {
        HexagonMap.HexagonRegion currRegion;
        bool found = m_HexagonMap.GetRegionByIndex(x, y, out currRegion);

        if (found && currRegion.GetRegionType() == HexagonMap.RegionType.Towerable)
        {
            // Set up the orientation of the new turret.
            m_NewTurretPosition = currRegion.Center;
            m_NewTurretOrientation = currRegion.Orientation;

            // Set up the provisional indices for the new turret
            m_CurrentCell = new HexagonMap.HexaCell(x, y);

            // Instantiate turret object.
            GameObject newObject = m_TowerPools[buttonId].Spawn();

            // Get reference to tower
            ITower tower = newObject.GetComponent(typeof(ITower)) as ITower;

            // Create the generator list
            currRegion.SetRegionType(HexagonMap.RegionType.Towered);
            if (!TowerProperties.GetSingleton().IsWeapon(tower.TowerClass))
                AddGeneratorCell(newObject);

            // Register in tower list for tower events.
            m_TowersInScene.Add(tower);

            // Restore the upgrade
            if (upgrade != TowerUpgrade.Null)
                tower.RestoreUpgrade(upgrade);
        }
    }

    /// <summary>
    /// Undoes a placement: drops the generator entry, returns the badge and tower to their pools,
    /// refunds the recycle value and frees the tile.
    /// </summary>
    public void RecycleTower(GameObject towerObject)
    {
        // Get reference to tower
        ITower tower = towerObject.GetComponent(typeof(ITower)) as ITower;

        // Index of turret to remove.
        HexagonMap.HexaCell cell = tower.Cell;

        // Need buttonId to determine object pool in which to place this object
        int buttonId = GameManager.GetSingleton().GetButtonIdForTowerClass(tower.TowerClass);

        // Get the region object to be used for ray test.
        HexagonMap.HexagonRegion currRegion;
        // If the cell no longer maps to a region nothing is done, so the tower stays in the scene
        // and in the lists.
        if (m_HexagonMap.GetRegionByIndex(cell.Latitude, cell.Longitude, out currRegion))
        {
            // Destroy the generator cell if its a generator
            if (!TowerProperties.GetSingleton().IsWeapon(tower.TowerClass))
                RemoveGeneratorCell(cell.Latitude, cell.Longitude);

            // Recycle the badge if any
            if (tower.TowerUpgradeBadge != null)
            {
                GameObject badgeObject = tower.TowerUpgradeBadge.gameObject;
                // Detached first so the badge does not stay a child of the tower object as it goes
                // back into the tower pool.
                badgeObject.transform.parent = null;
                GetSingleton().RecycleTowerBadge(badgeObject);
            }

            // Increase resources by initial cost. 
            uint recycleValue = TowerProperties.GetSingleton().GetRecycleValue(tower.TowerClass);
            ResourceControl.GetSingleton().IncreaseResources(recycleValue);

            // Recycle the tower
            m_TowerPools[buttonId].Recycle(towerObject);

            // Unregister tower from towers in scene
            RemoveTowerInScene(tower);

            // Change region to indicate turret has been destroyed, and is available.
            currRegion.SetRegionType(HexagonMap.RegionType.Towerable);
        }
    }

    public void GetEnemyPathPositions(ref List<Vector3> pointList, int index)
    {
        // Request the point list from the LevelMap library.
        m_HexagonMap.GetEnemyPathPositions(ref pointList, index);
    }

    public void GetEnemyPathCells(ref List<HexagonMap.HexaCell> cellList, int index)
    {
        // Request the point list from the LevelMap library.
        m_HexagonMap.GetEnemyPathCells(ref cellList, index);
    }

    /// <summary>
    /// The preview is scaled to the tower's range (at least MinRange) and uses the enabled material
    /// only on a towerable tile.
    /// </summary>
    public void ShowPlaceHolder(Vector3 position, int buttonId)
    {
        // Get the index of the tower
        int latitude = 0;
        int longitude = 0;
        m_HexagonMap.GetIndexByPosition(position, out latitude, out longitude);

        // Convert the position to orientation of tile
        HexagonMap.HexagonRegion currRegion;
        bool isSuccess = m_HexagonMap.GetRegionByIndex(latitude, longitude, out currRegion);
        if (isSuccess)
        {
            // Determine the scale of the region for the tower of this button.
            TowerClass towerType = GameManager.GetSingleton().GetTowerClassForButtonId(buttonId);
            Vector3 newScale = GetTowerRegionScale(towerType);

            // Pass info on to target object to display new location.
            m_TargetRegion.ShowPlaceHolder(currRegion.Center, currRegion.Orientation, newScale, currRegion.IsTowerable);
        }
    }

    public void HidePlaceHolder()
    {
        m_TargetRegion.Hide();
    }

    /// <summary>
    /// Keeps the scale from the last ShowPlaceHolder; only position, orientation and material
    /// change.
    /// </summary>
    public void MovePlaceHolder(Vector3 position)
    {
        // Get the index of the tower
        int latitude = 0;
        int longitude = 0;
        m_HexagonMap.GetIndexByPosition(position, out latitude, out longitude);

        // Convert the position to orientation of tile
        HexagonMap.HexagonRegion currRegion;
        bool isSuccess = m_HexagonMap.GetRegionByIndex(latitude, longitude, out currRegion);
        if (isSuccess)
        {
            // Move the target indicator region.
            m_TargetRegion.Move(currRegion.Center, currRegion.Orientation, currRegion.IsTowerable);
        }
    }

    public void CreateDefaultTileOnSurface(Vector3 position, Quaternion orientation)
    {
        // Place the prefab mesh on screen.
        Object.Instantiate(TileDefaultPrefab, position, orientation);
    }

    public void CreatePathTileOnSurface(Vector3 position, Quaternion orientation)
    {
        // Place the prefab mesh on screen.
        Object.Instantiate(TilePathPrefab, position, orientation);
    }

    public void CreateTowerableTileOnSurface(Vector3 position, Quaternion orientation)
    {
        // Place the prefab mesh on screen.
        Object.Instantiate(TileTowerablePrefab, position, orientation);
    }

    // Called when the tower is activated or released.
    public void ActivateTower(GameObject _gameObject)
    {
        // Get reference to tower
        ITower tower = _gameObject.GetComponent(typeof(ITower)) as ITower;

        if (tower != null)
        {
            // Initialize the tower
            tower.Initialize(m_NewTurretPosition, m_NewTurretOrientation, m_CurrentCell);
        }
        else
        {
            Debug.LogWarning("EarthControl.ActivateTower(): No component of type ITower found for object " + _gameObject.name);
        }
    }

    // Called when the projectile is activated or released.
    public void ActivateProjectile(GameObject _gameObject)
    {
        // Non uses for this kind of projectile as of yet.
        _gameObject.transform.position = Vector3.zero;
    }

    public Vector3 GetSurfaceNormalAtSphere(Vector3 position)
    {
        // Find quaternion perpendicular to the surface at the given position
        Quaternion orientation = m_HexagonMap.GetSurfacePerpendicularOrientation(position);

        // Find the camera orientation (up direction) on the surface aligned to the position.
        Vector3 up = orientation * Vector3.up;

        return up;
    }

    public Vector3 GetMapCenter()
    {
        Vector3 center = Vector3.zero;
        m_HexagonMap.GetPositionByIndex(0, 0, out center);
        return center;
    }

    public bool GetPositionByCell(HexagonMap.HexaCell cell, out Vector3 position)
    {
        position = Vector3.zero;

        if (m_HexagonMap.GetPositionByIndex(cell.Latitude, cell.Longitude, out position))
            return true;

        return false;
    }

    public bool GetHexagonRegionByCell(HexagonMap.HexaCell cell, out HexagonMap.HexagonRegion region)
    {
        if (m_HexagonMap.GetRegionByIndex(cell.Latitude, cell.Longitude, out region))
            return true;

        return false;
    }

    /// <summary>
    /// Returns the first collider hit by a ray from Camera.main through the screen point, whatever
    /// object it belongs to.
    /// </summary>
    public bool TestWorldObjectHit(Vector3 screenPosition, out GameObject selectedObject)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            selectedObject = hit.transform.gameObject;
            return true;
        }
        else
        {
            selectedObject = null;
            return false;
        }
    }

    public void ShowTowerRangeDisplay(GameObject selectedObject)
    {
        // Get reference to tower
        ITower tower = selectedObject.GetComponent(typeof(ITower)) as ITower;

        if (tower != null)
        {
            // Calculate the desired scale of the target region object.
            Vector3 scale = GetTowerRegionScale(tower.WeaponRange);
            m_TargetRegion.ShowTargetRegion(selectedObject.transform.position, selectedObject.transform.rotation, scale);
        }
    }

    public void HideTowerRangeDisplay()
    {
        HidePlaceHolder();
    }

    /// <summary>
    /// Same ring: only cells whose longitude differs by exactly 1 count. Adjacent ring: the raw
    /// position must lie within 1.5 × InterRingDistanceLong of the generator's center. A
    /// generator's own cell never counts.
    /// </summary>
    public bool IsAdjacentToGenerator(Vector3 position, out GameObject generatorObject)
    {
        // Get the index of the tower
        int latitude = 0, longitude = 0;
        if (m_HexagonMap.GetIndexByPosition(position, out latitude, out longitude))
        {
            // Create a convenient objec to store the indexes.
            HexagonMap.HexaCell cell = new HexagonMap.HexaCell(latitude, longitude);

            // Loop through the generator list and find whether this is a valid position.
            foreach (GeneratorTowerBase generator in m_GeneratorList)
            {
                HexagonMap.HexaCell cellInList = generator.Cell;

                if (cell.Latitude == cellInList.Latitude)
                {
                    // Adjacent on same ring increments & decrements by one.
                    if (Mathf.Abs(cell.Longitude - cellInList.Longitude) == 1)
                    {
                        generatorObject = generator.gameObject;
                        return true;
                    }
                }
                else
                {
                    // Return positions of the generator cell.
                    Vector3 generatorPosition;
                    if (Mathf.Abs(cell.Latitude - cellInList.Latitude) == 1 &&
                        m_HexagonMap.GetPositionByIndex(cellInList.Latitude, cellInList.Longitude, out generatorPosition))
                    {
                        float distance = Vector3.Distance(position, generatorPosition);
                        if (distance <= (m_HexagonMap.InterRingDistanceLong * 1.5f))
                        {
                            generatorObject = generator.gameObject;
                            return true;
                        }
                    }
                }
            }
        }

        // Not so fortunate to have found anything :(
        generatorObject = null;
        return false;
    }

    /// <summary>
    /// The Vector2 components are truncated to ints, so (3.9, 2.0) looks up cell (3, 2); returns
    /// null when no generator is there.
    /// </summary>
    public GameObject GetGeneratorObjectByIndex(Vector2 index)
    {
        // Create a convenient objec to store the indexes.
        GameObject result = null;
        HexagonMap.HexaCell cell = new HexagonMap.HexaCell((int)index.x, (int)index.y);

        // Loop through the generator list and find whether this is a valid position.
        foreach (GeneratorTowerBase generator in m_GeneratorList)
        {
            HexagonMap.HexaCell cellInList = generator.Cell;
            if (cell.Latitude == cellInList.Latitude && cell.Longitude == cellInList.Longitude)
            {
                result = generator.gameObject;
                break;
            }
        }

        return result;
    }

    public void OnPauseGame()
    {
        m_IsGamePaused = true;
    }

    public void OnResumeGame()
    {
        m_IsGamePaused = false;
    }

    public void RegisterObject()
    {
        LevelManager.GetSingleton().RegisterPausableObject(this);
    }

    public GameObject SpawnProjectile(int id)
    {
        // An out-of-range id logs an error and returns null; the Recycle methods below do no range
        // check.
        if (id >= 0 && id < m_ProjectilePools.Length)
        {
            return m_ProjectilePools[id].Spawn();
        }
        else
            Debug.LogError("EarthControl.SpawnProjectile() Incorrect projectile id: " + id);

        return null;
    }

    public void RecycleProjectile(GameObject _gameObject, int id)
    {
        m_ProjectilePools[id].Recycle(_gameObject);
    }


    public GameObject SpawnBullet(int id)
    {
        if (id >= 0 && id < m_BulletPools.Length)
        {
            return m_BulletPools[id].Spawn();
        }
        else
            Debug.LogError("EarthControl.SpawnBullet() Incorrect bullet id: " + id);

        return null;
    }

    public void RecycleBullet(GameObject _gameObject, int id)
    {
        m_BulletPools[id].Recycle(_gameObject);
    }

    public GameObject SpawnSonicRing(int id)
    {
        if (id >= 0 && id < m_SonicPools.Length)
        {
            return m_SonicPools[id].Spawn();
        }
        else
            Debug.LogError("EarthControl.SpawnSonicRing() Incorrect ring id: " + id);

        return null;
    }

    public void RecycleSonicRing(GameObject _gameObject, int id)
    {
        m_SonicPools[id].Recycle(_gameObject);
    }

    public GameObject SpawnTowerBadge()
    {
        return m_TowerBadgePool.Spawn();
    }

    public void RecycleTowerBadge(GameObject _gameObject)
    {
        m_TowerBadgePool.Recycle(_gameObject);
    }

    private Vector3 GetSurfacePosition(Vector3 spherePosition, Vector3 rayOrigin, Vector3 rayDirection, float radius)
    {
        Vector3 difference = rayOrigin - spherePosition;
        float q, c, s0, s1;
        Vector3 result = Vector3.zero;

        c = -Vector3.Dot(difference, rayDirection);
        q = c * c - Vector3.Dot(difference, difference) + radius * radius;

        if (q < 0.0f)
        {
            // When there are no real solutions
            return result;
        }

        q = Mathf.Sqrt(q);
        s0 = c - q;
        s1 = c + q;

        if (s1 < 0.0f)
        {
            return result;
        }

        result = new Vector3(rayOrigin.x, rayOrigin.y - s0, rayOrigin.z);
        return result;
    }

    /// <summary>
    /// Clamps the tower's range to at least MinRange before scaling, so short-range towers still
    /// show a visible preview.
    /// </summary>
    private Vector3 GetTowerRegionScale(TowerClass type)
    {
        float range = TowerProperties.GetSingleton().GetRange(type);
        if (range <= MinRange)
            range = MinRange;

        return GetTowerRegionScale(range);
    }

    /// <summary>
    /// Scale is range divided by half the long inter-ring distance; with InterRingDistanceLong 2 a
    /// range of 6 gives scale 6, and a range of 2 is raised to MinRange for scale 3.
    /// </summary>
    private Vector3 GetTowerRegionScale(float range)
    {
        // Region scale according to range
        float halfRingDistance = m_HexagonMap.InterRingDistanceLong / 2;
        float scale;
        if (range <= MinRange)
            scale = (MinRange / halfRingDistance);
        else
            scale = (range / halfRingDistance);

        // Scale the size of the highlight mesh accordingly.
        return new Vector3(scale, scale, scale);
    }

    private void AddGeneratorCell(GameObject go)
    {
        // Check if the GameObject of the tower has a GeneratorTowerBase component.
        // if yes, add it to the generator list.
        GeneratorTowerBase generator = go.GetComponent(typeof(GeneratorTowerBase)) as GeneratorTowerBase;
        if (generator != null)
            m_GeneratorList.Add(generator);
        else
            Debug.LogWarning("EarthControl.AddGeneratorCell() cannot find component 'GeneratorTowerBase' for game object " + go.name);
    }

    /// <summary>
    /// Removes only the first generator on the matching cell, and calls its Destroy before dropping
    /// it from the list.
    /// </summary>
    private void RemoveGeneratorCell(int latitude, int longitude)
    {
        int index = -1;
        for (int i = 0; i < m_GeneratorList.Count; ++i)
        {
            HexagonMap.HexaCell cell = m_GeneratorList[i].Cell;
            if (cell.Latitude == latitude && cell.Longitude == longitude)
            {
                index = i;
                break;
            }
        }

        if (index >= 0)
        {
            GeneratorTowerBase generator = m_GeneratorList[index];
            generator.Destroy();
            m_GeneratorList.RemoveAt(index);
        }
        else
        {
            Debug.LogWarning("EarthControl.RemoveGeneratorCell() Cannot find a generator at (" + latitude + ", " + longitude + ")");
        }
    }

    private void RemoveTowerInScene(ITower tower)
    {
        if (m_TowersInScene.Remove(tower) == false)
            Debug.LogWarning("EarthControl.RemoveTowerInScene() Failed to remove tower type: " + tower.TowerClass);
    }

    /// <summary>
    /// Cell (4, 10), button 2 and upgrade Null give "4,10|2|Null", the format SplitTowerAttributes
    /// expects.
    /// </summary>
    private string TokenizeTowerAttributes(HexagonMap.HexaCell cell, int buttonId, TowerUpgrade upgrade)
    {
        string towerAttributes = cell.Latitude.ToString() + "," + cell.Longitude.ToString() + "|" + buttonId.ToString() + "|" + upgrade.ToString();
        return towerAttributes;
    }

    /// <summary>
    /// Only the counts of '|' and ',' tokens are checked; int.Parse throws a FormatException on
    /// non-numeric text instead of returning false.
    /// </summary>
    private bool SplitTowerAttributes(string tokenized, out HexagonMap.HexaCell cell, out int buttonId, out TowerUpgrade upgrade)
    {
        // Deafult values
        cell = null;
        buttonId = -1;
        upgrade = TowerUpgrade.Null;

        // Parse the string into 3 pieces: cell, buttonId, upgrade
        // Ex string: "4,10|2|Null"
        string[] tokenizedStrings = tokenized.Split('|');
        if (tokenizedStrings.Length == 3)
        {
            // Process the cell
            string token = tokenizedStrings[0];
            string[] indices = token.Split(',');
            if (indices.Length == 2)
            {
                int latitude = int.Parse(indices[0]);
                int longitude = int.Parse(indices[1]);
                cell = new HexagonMap.HexaCell(latitude, longitude);
            }
            else
            {
                Debug.LogWarning("EarthControl.SplitTowerAttributes() Error reading cell index.");
                return false;
            }

            // Process the button id
            token = tokenizedStrings[1];
            buttonId = int.Parse(token);

            // Process the upgrade
            token = tokenizedStrings[2];
            // The upgrade name is turned back into the enum by TowerProperties, so it must match
            // what TowerUpgrade.ToString produced.
            upgrade = TowerProperties.GetSingleton().GetTowerUpgradeForString(token);

            return true;
        }

        Debug.LogWarning("EarthControl.SplitTowerAttributes() Incorrect number of elements in string: " + tokenized);
        return false;
    }
}
