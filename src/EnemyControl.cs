/*
 * Runs the enemy side of a wave-based game. It counts down each wave's start delay and the gaps
 * between enemies, dequeues wave members, and spawns pooled enemies onto map paths. It announces
 * the incoming wave with an entry portal and an animated path trail. Enemies, collectables,
 * vaporize effects and halos all come from object pools whose activate callbacks read staging
 * fields set just before each Spawn call. Saving copies live state into parallel public arrays;
 * loading runs InitializeSaved, then PostInitializeSaved once towers exist. When the waves run out
 * and the active list empties, a coroutine declares the game won.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyControl : MonoBehaviour, IGameControl, IPausable
{
	#region Object Pools
	/// <summary>
	/// Both the pool array and the prefab array are sized by this count, and an EnemyClass value
	/// indexes both directly, so classes run from 0 to 7.
	/// </summary>
	private const int MaxEnemyTypes = 8;
	private ObjectPool[] m_EnemyPools = new ObjectPool[MaxEnemyTypes];
	public GameObject[] EnemyPrefabs = new GameObject[MaxEnemyTypes];
	public GameObject CollectablePrefab;
	#endregion // Object Pools
	
	#region Params
	public GameObject EnemyPathTrailPrefab;
	public GameObject EnemyEntryPortalPrefab;
	public GameObject EnemyVaporizePrefab;
	public GameObject EnemyHaloPrefab;
	public GameObject[] EnemyGates;
	/// <summary>
	/// Amount credited to ResourceControl for each picked-up collectable; CollectableValue exposes
	/// the same number.
	/// </summary>
	private const int CollectAmount = 50;
	#endregion // Params
	
	#region Variables
	/// <summary>
	/// Set in Awake and returned by GetSingleton; a later Awake on another instance overwrites it.
	/// </summary>
	private static EnemyControl m_Instance = null;
	private bool m_IsInitialized = false;
	/// <summary>
	/// Every enemy activated through ActivateEnemy or ActivateRestoredEnemy is added here, and
	/// DeactivateEnemy removes it; its count decides when the game is won.
	/// </summary>
	private List<IEnemy> m_ActiveEnemies = new List<IEnemy>();
	private ObjectPool m_CollectablePool;
	/// <summary>
	/// SpawnCollectable writes this right before Spawn so that ActivateCollectable can place the
	/// new object.
	/// </summary>
	private Vector3 m_CollectablePosition = new Vector3();
	private bool m_HasCollectable = false;
	/// <summary>
	/// Path id of the enemy about to spawn, read by the activate callbacks together with
	/// m_EnemyCurrentPath and m_HasCollectable.
	/// </summary>
	private int m_EnemyPathId = 0;
	// Wave Members
	private List<EnemyWave> m_EnemyWaveList;
	/// <summary>
	/// Starts at -1 in a new game so the first LoadNextWave increments it to wave 0.
	/// </summary>
	private int m_EnemyWaveIndex = 0;
	/// <summary>
	/// Counts down in Update; while it is not negative no queued member spawns, and once it drops
	/// below PortalSpawnEarly the portal opens.
	/// </summary>
	private float m_DelayTillNextWave = 0.0f;
	private float m_DelayTillNextEnemy = 0.0f;
	// Enemy var's
	private Queue<WaveMember> m_EnemyWave;
	private List<Vector3> m_EnemyCurrentPath = new List<Vector3>();
	/// <summary>
	/// Path id whose waypoints are held in m_EnemyCurrentPath; -1 forces the next spawn to fetch a
	/// path.
	/// </summary>
	private int m_LastPathIndex = 0;
	
	// CLIENT display'ers
	private bool m_IsEntryPortalShowing = false;
	/// <summary>
	/// Hexagon cells for the paths of the current wave, built by LoadNextWave or LoadOngoingWave;
	/// the trail shows only the first entry.
	/// </summary>
	private List<List<HexagonMap.HexaCell> > m_EnemyWavePaths = new List< List<HexagonMap.HexaCell> >();
	private EntryPathTrail m_PathTrail;
	private EntryPortal m_EntryPortal;
	
	// Vaporize Objects
	private ObjectPool m_VaporizePool;
	private Vector3 m_VaporizePosition = new Vector3();
	
	// Others
	private bool m_IsNoMoreWaves = false;
	private ObjectPool m_HaloPool;
	/// <summary>
	/// Gate path for the portal; it stays -1 until a wave is loaded, and GetEntryGateForPath
	/// answers -1 with a warning and null.
	/// </summary>
	private int m_PortalPathId = 0;
	
	// RESTORED members
	private Vector3 m_RestoredPosition = new Vector3();
	/// <summary>
	/// Together with m_RestoredPosition, these fields hold one saved enemy at a time.
	/// PostInitializeSaved fills them before each pool Spawn, and ActivateRestoredEnemy, the pools'
	/// activate method during loading, copies them into the new enemy.
	/// </summary>
	private Quaternion m_RestoredRotation = new Quaternion();
	private EnemyState m_RestoredState = EnemyState.Normal;
	private float m_RestoredLife = 0.0f;
	private int m_RestoredWaypointId = 0;
	private Vector2 m_RestoredPathOffset = new Vector2();
	private float m_RestoredDeltaT = 0.0f;
	private Vector2 m_RestoredAttackTowerIndex = new Vector2();
	
	// Pause
	private bool m_IsGamePaused = false;
	/// <summary>
	/// Seconds before a wave's start delay runs out at which the portal and wave warning appear;
	/// IsSpawningWave uses the same threshold.
	/// </summary>
	private readonly float PortalSpawnEarly = 3.0f;
    #endregion // Variables
	
	#region Saving/Loading members
	/// <summary>
	/// PrepareToSave copies these values, and InitializeSaved and PostInitializeSaved read them
	/// back.
	/// </summary>
	public int EnemyWaveIndex;
	public float DelayTillNextWave;
	public float DelayTillNextEnemy;
	public int LastPathIndex;
	
	/// <summary>
	/// Loading reads these counts rather than array lengths. PrepareToSave only reallocates an
	/// array group when its count is above zero, and otherwise leaves the older arrays in place.
	/// </summary>
	public int EnemyCountActive;
	public int EnemyCountAttack;
	public int EnemyCountWave;
	
	// Active Enemy members
	public int[] EnemyClasses;
	/// <summary>
	/// From EnemyClasses down, these are parallel arrays: index i in each describes the same active
	/// enemy, in the order of m_ActiveEnemies at save time.
	/// </summary>
	public Vector3[] EnemyPositions;
	public Quaternion[] EnemyRotations;
	public string[] EnemyStateNames;
	public float[] EnemyLives;
	public int[] EnemyWaypointIds;
	public int[] EnemyPathIds;
	public Vector2[] EnemyPathOffsets;
	public bool[] EnemyHasCollectables;
	public float[] EnemyDeltaTs;
	public Vector2[] EnemyAttackTowerIndices;
	
	// WaveEnemy members
	public int[] WaveEnemyClasses;
	/// <summary>
	/// From WaveEnemyClasses down, parallel arrays holding the not yet spawned wave members in
	/// queue order.
	/// </summary>
	public int[] WaveEnemyPathIds;
	public float[] WaveEnemyDelayTillNext;
	public bool[] WaveEnemyHasCollectables;
	
	// AttackBatteryState members
	public int[] AttackEnemyPathIndices;
	/// <summary>
	/// Together with AttackEnemyPathIndices, one entry per enemy in an attack state, in the order
	/// those enemies appear in the active list; PostInitializeSaved matches them by that order.
	/// </summary>
	public Vector3[] AttackEnemyPathStarts;
	#endregion // Wave Members
	
    #region Properties
	/// <summary>
	/// True once the wave delay is under PortalSpawnEarly, and still true after it goes negative:
	/// 2.5 or -1 gives true, 3 gives false.
	/// </summary>
	public bool IsSpawningWave
	{
		get
		{
			if( m_DelayTillNextWave < PortalSpawnEarly )
				return true;
			return false;
		}
	}
	
	public bool IsNoMoreWaves { get { return m_IsNoMoreWaves; } }
	
	public int CollectableValue
	{
		get { return CollectAmount; }
	}
		
	#endregion // Properties
	

    #region IGameControl Members

	/// <summary>
    /// This method should be called in Awake() method.
    /// </summary>
    public static EnemyControl GetSingleton()
    {
        // This is null until Awake has run, so callers before that get null and a logged error.
        if (m_Instance == null)
		    Debug.LogError("EnemyControl.GetSingleton() : Cannot get valid instance before initialization is done in Awake() method.");
        return m_Instance;
    }
	
	/// <summary>
	/// Sets up a fresh game: pools activate enemies with ActivateEnemy, path and portal ids start
	/// at -1, and LoadNextWave queues wave 0 at once. EarthControl must be initialized first
	/// because paths come from it.
	/// </summary>
	public void InitializeNew()
	{
		if( EarthControl.GetSingleton().IsIntialized() == false )
			Debug.LogError("EnemyControl.InitializeNew() : EarthControl should be initialized before EnemyControl.");
		
		m_PathTrail = new EnemyControl.EntryPathTrail(EnemyPathTrailPrefab);
		m_LastPathIndex = -1;
		m_EntryPortal = new EnemyControl.EntryPortal(EnemyEntryPortalPrefab);
		m_EntryPortal.Hide();
		m_PortalPathId = -1;

		// Active enemies
		for(int i=0; i<MaxEnemyTypes; i++)
		{
			// Each prefab slot gets its own pool, so all MaxEnemyTypes entries of EnemyPrefabs are
			// used here.
			m_EnemyPools[i] = new ObjectPool(EnemyPrefabs[i], 2, true, new ActivateDelegate(ActivateEnemy));
		}
		
		// other objects
		m_CollectablePool = new ObjectPool(CollectablePrefab,3, true, new ActivateDelegate(ActivateCollectable));
		m_VaporizePool = new ObjectPool(EnemyVaporizePrefab, 3, true, new ActivateDelegate(ActivateVaporize));
		m_VaporizePosition = Vector3.zero;
		
		// The halo pool is the only pool in this class built with false as its third argument.
		m_HaloPool = new ObjectPool(EnemyHaloPrefab, 3, false, new ActivateDelegate(ActivateHalo));		
		
		// Wave stuff
		m_EnemyWaveList = MapLoader.GetSingleton().GetEnemyWaves();
		m_EnemyWave = new Queue<WaveMember>();
		m_EnemyWaveIndex = -1;
		m_DelayTillNextWave = 0;
		m_DelayTillNextEnemy = 0;
		m_HasCollectable = false;
		m_IsNoMoreWaves = false;
		
		// Moves the index from -1 to 0 and fills the queue, start delay and trail for the first
		// wave.
		LoadNextWave();
		
		// Registering with LevelManager lets pause and resume reach this object and, through the
		// next call, the portal.
		RegisterObject();
		m_EntryPortal.RegisterObject();
		
		m_IsInitialized = true;
	}
	
	/// <summary>
	/// First of two loading steps: it restores wave counters and builds pools whose activate method
	/// is ActivateRestoredEnemy. PostInitializeSaved respawns the enemies later, and no wave is
	/// loaded here.
	/// </summary>
	public void InitializeSaved()
	{
		if( EarthControl.GetSingleton().IsIntialized() == false )
			Debug.LogError("EnemyControl.InitializeSaved() : EarthControl should be initialized before EnemyControl.");
		
		m_PathTrail = new EnemyControl.EntryPathTrail(EnemyPathTrailPrefab);
		m_LastPathIndex = -1;
		m_EntryPortal = new EnemyControl.EntryPortal(EnemyEntryPortalPrefab);
		m_EntryPortal.Hide();
		m_PortalPathId = -1;
		
		// Active enemies
		for( int i=0; i<MaxEnemyTypes; i++)
		{
			m_EnemyPools[i] = new ObjectPool(EnemyPrefabs[i], 5, true, new ActivateDelegate(ActivateRestoredEnemy));
		}
		
		// other objects
		m_CollectablePool = new ObjectPool(CollectablePrefab, 3, true, new ActivateDelegate(ActivateCollectable));
		m_VaporizePool = new ObjectPool(EnemyVaporizePrefab, 5, true, new ActivateDelegate(ActivateVaporize));
		m_VaporizePosition = Vector3.zero;
		
		m_HaloPool = new ObjectPool(EnemyHaloPrefab, 4, false, new ActivateDelegate(ActivateHalo));		
		
		// Wave stuff
		m_EnemyWaveList = MapLoader.GetSingleton().GetEnemyWaves();
		m_EnemyWave = new Queue<WaveMember>();
		// Index of the wave in progress at save time. Calling LoadNextWave would move past it, so
		// its remaining members come back through LoadOngoingWave instead.
		m_EnemyWaveIndex = EnemyWaveIndex;
		m_DelayTillNextWave = DelayTillNextWave;
		m_DelayTillNextEnemy = DelayTillNextEnemy;
		m_HasCollectable = false;
		m_IsNoMoreWaves = false;
		
		RegisterObject();
		m_EntryPortal.RegisterObject();
		
		m_IsInitialized = true;
	}
	
	public bool IsIntialized() { return m_IsInitialized; }
	
	/// <summary>
	/// Copies live state into the public save fields. The wave queue is read, not drained, so play
	/// continues after saving.
	/// </summary>
	public void PrepareToSave()
	{
		EnemyWaveIndex = m_EnemyWaveIndex;
		DelayTillNextWave = m_DelayTillNextWave;
		DelayTillNextEnemy = m_DelayTillNextEnemy;
		LastPathIndex = m_LastPathIndex;
		
		// aggregate active enemies that are in attack mode
		List<EnemyBase> attackEnemies = new List<EnemyBase>();
		
		// enumerate active enemies
		EnemyCountActive = m_ActiveEnemies.Count;
		// When count is zero the enemy arrays keep their earlier contents; EnemyCountActive of 0
		// tells the loader to skip them.
		int count = EnemyCountActive;
		if( count > 0 )
		{
			EnemyClasses = new int[count];
			EnemyPositions = new Vector3[count];
			EnemyRotations = new Quaternion[count];
			EnemyStateNames = new string[count];
			EnemyLives = new float[count];
			EnemyWaypointIds = new int[count];
			EnemyPathIds = new int[count];
			EnemyPathOffsets = new Vector2[count];
			EnemyHasCollectables = new bool[count];
			EnemyDeltaTs = new float[count];
			EnemyAttackTowerIndices = new Vector2[count];
			
			for( int i=0; i<count; i++ )
			{
				GameObject obj = m_ActiveEnemies[i].GameObj;
				// Each active enemy object must carry an EnemyBase component, since IEnemy only
				// gives access to the GameObject here.
				EnemyBase enemyBase = obj.GetComponent(typeof(EnemyBase)) as EnemyBase;
				
				EnemyClasses[i] = enemyBase.EnemyClass;
				EnemyPositions[i] = enemyBase.Position;
				EnemyRotations[i] = enemyBase.Rotation;
				EnemyStateNames[i] = enemyBase.ActionState.ToString(); // state should match the string in EnemyState for parsing
				EnemyLives[i] = enemyBase.Life;
				EnemyWaypointIds[i] = enemyBase.WaypointIndex;
				EnemyPathIds[i] = enemyBase.PathIndex;
				EnemyPathOffsets[i] = enemyBase.PathOffset;
				EnemyHasCollectables[i] = enemyBase.HasCollectable;
				EnemyDeltaTs[i] = enemyBase.DeltaT;
				EnemyAttackTowerIndices[i] = enemyBase.AttackingTowerIndex;
				
				// look for anything in attack mode
				if( enemyBase.ActionState == EnemyState.AttackBattery ||
					enemyBase.ActionState == EnemyState.GotoAttackBattery )
				{
					// Collected in active-list order, which is the order the loader rebuilds, so
					// the attack arrays line up with it.
					attackEnemies.Add(enemyBase);
				}
			}
		}
		
		// enumerate wave'ed enemies
		EnemyCountWave = m_EnemyWave.Count;
		count = EnemyCountWave;
		if( count > 0 )
		{
			WaveEnemyClasses = new int[count];
			WaveEnemyPathIds = new int[count];
			WaveEnemyDelayTillNext = new float[count];
			WaveEnemyHasCollectables = new bool[count];
			
			// The live wave queue is read, not emptied, so play can go on after saving; the
			// members are re-queued from these arrays by LoadOngoingWave on load.
			WaveMember[] waveMembers = m_EnemyWave.ToArray();
			for(int i=0; i<count; i++ )
			{
				WaveMember enemy = waveMembers[i];
				
				WaveEnemyClasses[i] = enemy.EnemyClass;
				WaveEnemyPathIds[i] = enemy.PathIndex;
				WaveEnemyDelayTillNext[i] = enemy.DelayTillNextEnemy;
				WaveEnemyHasCollectables[i] = enemy.HasCollectable;
			}
		}
		
		// Counts only enemies in the AttackBattery or GotoAttackBattery states.
		EnemyCountAttack = attackEnemies.Count;
		count = EnemyCountAttack;
		if( count > 0 )
		{
			AttackEnemyPathIndices = new int[count];
			AttackEnemyPathStarts = new Vector3[count];
			
			for(int i=0; i<count; i++ )
			{
				EnemyBase enemyBase = attackEnemies[i];
				AttackEnemyPathIndices[i] = enemyBase.AttackPathIndex;
				AttackEnemyPathStarts[i] = enemyBase.AttackPathStart;
			}
		}
	}
	
	/// <summary>
	/// Second loading step, run after towers exist. For each saved enemy it fills the staging
	/// fields and spawns from that class's pool. It then restores attack data, switches the pools
	/// back to ActivateEnemy, and resumes either the saved queue or the next wave.
	/// </summary>
	public void PostInitializeSaved()
	{
		// restore attack mode after towers are loaded, so we can call their AttackEnemy() method
		List<EnemyBase> attackEnemies = new List<EnemyBase>();
		
		// init active enemies
		int count = EnemyCountActive;
		if( count > 0 )
		{
			// Cleared so that only the respawned enemies count as active.
			m_ActiveEnemies.Clear();
			
			int lastPathIndex = -1; // this can stay constant while we scroll through a group
			for(int i=0; i<count; i++)
			{
				int enemyClass = EnemyClasses[i];
				m_RestoredPosition = EnemyPositions[i];
				m_RestoredRotation = EnemyRotations[i];
				m_RestoredLife = EnemyLives[i];
				m_RestoredWaypointId = EnemyWaypointIds[i];
				m_RestoredPathOffset = EnemyPathOffsets[i];
				m_RestoredDeltaT = EnemyDeltaTs[i];
				m_RestoredAttackTowerIndex = EnemyAttackTowerIndices[i];
                // Enum.Parse throws if the saved name matches no EnemyState member.
                m_RestoredState = (EnemyState)System.Enum.Parse(typeof(EnemyState), EnemyStateNames[i]);
				m_EnemyPathId = EnemyPathIds[i];
				
				// Positions are fetched only when the path id changes from the previous saved
				// enemy, so consecutive enemies on one path share one list object.
				if( lastPathIndex != m_EnemyPathId )
				{
					m_EnemyCurrentPath = new List<Vector3>();
					EarthControl.GetSingleton().GetEnemyPathPositions(ref m_EnemyCurrentPath, m_EnemyPathId);
					lastPathIndex = m_EnemyPathId;
				}
                
				m_HasCollectable = EnemyHasCollectables[i];
				
				// ActivateRestoredEnemy, set as the activate method in InitializeSaved, consumes
				// the staging fields assigned above; enemyClass must be below MaxEnemyTypes.
				GameObject enemyObj = m_EnemyPools[enemyClass].Spawn();
				if( m_RestoredState == EnemyState.AttackBattery ||
					m_RestoredState == EnemyState.GotoAttackBattery )
				{
					EnemyBase enemyBase = enemyObj.GetComponent(typeof(EnemyBase)) as EnemyBase;
					attackEnemies.Add(enemyBase);
				}
			}
		}
		
        // restore attack
		count = EnemyCountAttack;
		// attackEnemies[i] pairs with saved entry i because both lists follow active-list order
		// and use the same state check.
		if( count > 0 )
		{
			for(int i=0; i<count; i++)
			{
				int pathIndex = AttackEnemyPathIndices[i];
				Vector3 pathStart = AttackEnemyPathStarts[i];
				
				// restore attack state for this enemy
				attackEnemies[i].RestoreAttackAttributes(pathIndex, pathStart);
			}
		}
		
		for(int i=0; i<MaxEnemyTypes; i++)
		{
			// From here on, spawns use ActivateEnemy and take their data from Update rather than
			// from the restored fields.
			m_EnemyPools[i].SetActivateMethod(new ActivateDelegate(ActivateEnemy));
		}
		
		// A saved queue with members means a wave was mid-spawn. An empty one means the next wave
		// should load, which also detects the end of all waves.
		if( EnemyCountWave > 0 )
			LoadOngoingWave();
		else
			LoadNextWave();
	}
	
	public void OnPauseGame()
	{
		// Update returns at once while this is set, so every countdown stops; the portal pauses
		// its animation through its own registration.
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
	
    #endregion // IGameControl Members
    

	#region MonoBehavior Members
    /// <summary>
    /// Required in all IGameControl objects for GetSingleton() method.
    /// </summary>
    private void Awake()
    {
        // do not initialize anything here, because the singleton attempt needs to be passed the 
        // point that this is the only enemy control object.
        
		m_Instance = this;
    }

    /// <summary>
    /// Each frame runs at most one of four branches, in order: count down the wave delay, count
    /// down the gap before the next enemy, spawn one queued member, or load the next wave once the
    /// queue is empty. A delay at 0.05 with a 0.1 s frame becomes -0.05, and the next branch runs
    /// on the following frame.
    /// </summary>
    private void Update()
	{
		if( m_IsGamePaused )
			return;
		
		if( m_DelayTillNextWave >= 0.0f )
        {
            m_DelayTillNextWave -= Time.deltaTime;
			// The GUI wave progress advances by the same frame time as the countdown.
			GuiControl.GetSingleton().UpdateWaveProgress(Time.deltaTime);
        }
		else if( m_DelayTillNextEnemy >= 0.0f )
		{
			m_DelayTillNextEnemy -= Time.deltaTime;
		}
        else if( m_EnemyWave.Count > 0 )
        {
            // dequeue members of wave, when the queue is empty, we can call this script for automatically loading more.
            WaveMember enemy = m_EnemyWave.Dequeue();
            
            // ActivateEnemy reads these staging fields during the Spawn call below.
            m_HasCollectable = enemy.HasCollectable;
			m_EnemyPathId = enemy.PathIndex;
			// Waypoint positions are fetched again only when this member's path differs from the
			// last spawned one's.
			if( m_LastPathIndex != enemy.PathIndex )
			{
				List<Vector3> enemyWavePath = new List<Vector3>();
				EarthControl.GetSingleton().GetEnemyPathPositions(ref enemyWavePath, enemy.PathIndex);
				m_EnemyCurrentPath = enemyWavePath;
				m_LastPathIndex = enemy.PathIndex;
			}
			m_EnemyPools[enemy.EnemyClass].Spawn();
			
			// A member's delay is the wait before the next one, so the last member's delay also
			// counts down before the next wave loads.
			m_DelayTillNextEnemy = enemy.DelayTillNextEnemy;
        }
        else if( m_IsNoMoreWaves == false )
        {
            // wave has expired it's Queue content, ask for more waves
                LoadNextWave();
 
				if( m_EnemyWaveIndex <= m_EnemyWaveList.Count ) 
				{
                	m_EntryPortal.ClosePortal();
				}
        }

		// Checked every frame after the branches; LoadNextWave resets the flag, so the warning
		// plays once per wave.
		if( m_DelayTillNextWave < PortalSpawnEarly && !m_IsEntryPortalShowing )
		{
			m_IsEntryPortalShowing = true; // turn on the portal 3 seconds early, so that it animates open 100% by the time the enemy hits the play board
			// m_PortalPathId was set by the most recent LoadNextWave.
			m_EntryPortal.SetEntryGate(GetEntryGateForPath(m_PortalPathId));
			m_EntryPortal.Show();
			LevelManager.GetSingleton().NotifyIncomingWave(); 
			LevelManager.GetSingleton().ResetTimeScale();
			GuiControl.GetSingleton().NotifyEnemyWaveSpawn();
		}

		// Advances the trail animation every unpaused frame, whichever branch ran.
		m_PathTrail.Update(Time.deltaTime);
	}
	
	#endregion // MonoBehavior Members
	

    #region Enemies Methods
    /// <summary>
    /// Activate callback for enemy pools in normal play. It hands the enemy the current path, a
    /// random sideways offset between -0.5 and 0.5, the collectable flag and the path id, all set
    /// just before Spawn.
    /// </summary>
    public void ActivateEnemy(GameObject _gameObject)
    {
        IEnemy enemy = (( _gameObject.GetComponent(typeof(IEnemy)) ) as IEnemy);
        if( enemy != null )
        {
			float offset = Random.Range(-0.5f, 0.5f);
			enemy.Initialize(m_EnemyCurrentPath, new Vector2(offset, 0.0f), m_HasCollectable, m_EnemyPathId, true);
			m_ActiveEnemies.Add(enemy);
        }
        else
        {
            Debug.Log("EnemyControl.ActivateEnemy() : No Component of type IEnemy found for object " + _gameObject.name);
        }
    }
	
	/// <summary>
	/// Activate callback used while loading: it initializes with the saved offset, then overwrites
	/// position, rotation, state, life, waypoint, progress and tower target from the staging
	/// fields. Objects without IEnemy are skipped without a log.
	/// </summary>
	public void ActivateRestoredEnemy(GameObject _gameObject)
	{
        IEnemy enemy = (( _gameObject.GetComponent(typeof(IEnemy)) ) as IEnemy);
        if( enemy != null )
        {
			enemy.Initialize(m_EnemyCurrentPath, m_RestoredPathOffset, m_HasCollectable, m_EnemyPathId, false);
			enemy.RestoreAttributes(
				m_RestoredPosition, m_RestoredRotation, m_RestoredState, m_RestoredLife, 
				m_RestoredWaypointId, m_RestoredDeltaT, m_RestoredAttackTowerIndex);
			m_ActiveEnemies.Add(enemy);
        }
	}
	
    /// <summary>
    /// classId must name the pool the object came from. When this removes the last active enemy the
    /// GUI is told, and if no waves remain the win coroutine starts.
    /// </summary>
    public void DeactivateEnemy(GameObject _gameObject, int classId)
    {
        m_EnemyPools[classId].Recycle(_gameObject);
        IEnemy enemy = (((_gameObject.GetComponent(typeof(IEnemy))) as IEnemy));
        m_ActiveEnemies.Remove(enemy);
		LevelManager.GetSingleton().NotifyEnemyKilled();
		
		if( m_ActiveEnemies.Count == 0 )
		{
			GuiControl.GetSingleton().NotifyNoEnemyOnScene();
			
			if( m_IsNoMoreWaves )
			{
				StartCoroutine(OnLastEnemyKilled());
			}
		}
    }
    #endregion // Enemies Methods
    
	
    #region Collectable Methods
    /// <summary>
    /// Places the collectable at m_CollectablePosition, which SpawnCollectable sets just before
    /// Spawn.
    /// </summary>
    public void ActivateCollectable(GameObject _gameObject)
    {
        Collectable collectable = ((_gameObject.GetComponent(typeof(Collectable))) as Collectable);
        if (collectable != null)
        {
            collectable.Initialize(m_CollectablePosition);
        }
        else
        {
            Debug.Log("EnemyControl.ActivateCollectable() : No Component of type Collectable found for object " + _gameObject.name);
        }
    }

    public void DestroyCollectable(GameObject _gameObject)
    {
        m_CollectablePool.Recycle(_gameObject);
    }

	public void SpawnCollectable(Vector3 position) 
	{ 
		// The position must be stored before Spawn because the activate callback reads it.
		m_CollectablePosition = position;
		m_CollectablePool.Spawn(); 
		LevelManager.GetSingleton().NotifyCollectableSpawn();
	}
    #endregion // Collectable Methods
	
	
	#region Vaporize Methods
	/// <summary>
	/// Same staging pattern as collectables: SpawnVaporize sets m_VaporizePosition, then calls
	/// Spawn.
	/// </summary>
	public void ActivateVaporize(GameObject _gameObject)
	{
		Vaporize vaporize = ((_gameObject.GetComponent(typeof(Vaporize))) as Vaporize);
		if (vaporize != null)
		{
			vaporize.Initialize(m_VaporizePosition);
		}
		else
		{
			Debug.Log("EnemyControl.ActivateVaporize() : No component of type Vaporize found for object " + _gameObject.name);
		}
	}
	
	public void DestroyVaporize(GameObject _gameObject)
	{
		m_VaporizePool.Recycle(_gameObject);
	}
	
	public void SpawnVaporize(Vector3 position)
	{
		m_VaporizePosition = position;
		m_VaporizePool.Spawn();
	}
	#endregion // Vaporize Methods
	
	
	#region Halo Methods
	/// <summary>
	/// Restarts animation 0 each time a halo comes out of the pool.
	/// </summary>
	public void ActivateHalo(GameObject _gameObject)
	{
		PackedSprite halo = _gameObject.GetComponent<PackedSprite>();
		if( halo != null )
		{
			halo.PlayAnim(0);
		}
		else
		{
			Debug.LogWarning("EnemyControl.ActivateHalo() Cannot find component 'PackedSprite' for object: " + _gameObject.name);
		}
	}
	
	/// <summary>
	/// The caller holds the returned halo until it passes it back to DestroyHaloObject.
	/// </summary>
	public GameObject GetHaloObject()
	{
		return m_HaloPool.Spawn();
	}
	
	public void DestroyHaloObject(GameObject _gameObject)
	{
		m_HaloPool.Recycle(_gameObject);
	}
	#endregion Halo Methods

    #region Additional Methods

    /// <summary>
    /// Returns the live list itself, so callers see and affect this controller's bookkeeping.
    /// </summary>
    public List<IEnemy> GetActiveEnemyList() { return m_ActiveEnemies; }
    
	public delegate void DamageEnemyDelegate(IEnemy enemy);
	
    /// <summary>
    /// Recycles the object and credits CollectAmount, 50, to the resources.
    /// </summary>
    public void CollectCollectable(GameObject collectableObject)
    {
        DestroyCollectable(collectableObject);
        ResourceControl.GetSingleton().AddCollectables(CollectAmount);
    }
	
	/// <summary>
	/// Calls damageEnemy for each active enemy whose distance from start is at most range. The list
	/// is walked with foreach, so removing an enemy from it inside the delegate would make the
	/// enumeration throw.
	/// </summary>
	public void DamageEnemiesInRange(Vector3 start, float range, DamageEnemyDelegate damageEnemy)
	{
		foreach (IEnemy enemy in m_ActiveEnemies)
		{
			Vector3 end = enemy.Position;
			if (range >= Vector3.Distance(start, end))
			{
				damageEnemy(enemy);
			}
		}
	}
    #endregion // Additional Methods
	
	
	#region Privates Methods
	/// <summary>
	/// Advances to the next wave. For each group it picks a member count, marks the first
	/// Collectables members as carrying one, shuffles those to random slots and enqueues them; it
	/// also gathers path cells for the trail and sets the start delay. Past the last wave it sets
	/// m_IsNoMoreWaves instead.
	/// </summary>
	private void LoadNextWave()
	{
		m_EnemyWaveIndex++;
		if( m_EnemyWaveIndex < m_EnemyWaveList.Count )
		{
			EnemyWave enemyWave = m_EnemyWaveList[m_EnemyWaveIndex];
			m_DelayTillNextWave = enemyWave.StartDelay;
			m_DelayTillNextEnemy = 0.0f;
			
			m_IsEntryPortalShowing = false;
			
			EnemyWaveGroup enemyGroup;
			int lastPathIndex = -1;
				
			m_EnemyWavePaths.Clear();
			while ((enemyGroup = enemyWave.GetNextSubItem()) != null)
			{
				// The integer overload of Random.Range excludes its maximum, so MinCount 3 and
				// MaxCount 6 give 3, 4 or 5 members.
				int randomCount = Random.Range(enemyGroup.MinCount, enemyGroup.MaxCount);
				int collects = 0;
				bool setCollectable = false;
				WaveMember[] members = new WaveMember[randomCount];
				for(int i=0; i<randomCount; i++)
				{
					// The first Collectables members get the flag: Collectables 2 with 5 members
					// gives true, true, false, false, false before shuffling.
					if( collects < enemyGroup.Collectables )
					{
						setCollectable = true;
						collects++;
					}
					else
					{
						setCollectable = false;
					}
					
					// The float overload includes both ends, so the gap after this member lies
					// between MinTimeDelay and MaxTimeDelay.
					float timeDelay = Random.Range(enemyGroup.MinTimeDelay, enemyGroup.MaxTimeDelay);
					members[i] = new WaveMember(enemyGroup.EnemyClass, enemyGroup.PathIndex, timeDelay, setCollectable);
					
					// Add path to selection like Cardgame so that we can construct the portal animation showing the route the enemy will take
					if( lastPathIndex != enemyGroup.PathIndex )
					{
						// Only a change from the previous member's path adds cells, so a path that
						// returns after a different one is added again.
						List<HexagonMap.HexaCell> pathCells = new List<HexagonMap.HexaCell>();
						EarthControl.GetSingleton().GetEnemyPathCells(ref pathCells, enemyGroup.PathIndex);
						m_EnemyWavePaths.Add(pathCells);
						lastPathIndex = enemyGroup.PathIndex;
					}
				}
				
				RandomizeSubGroup(ref members, randomCount, enemyGroup.Collectables);
	
				// all randomization is done, queing the wave
				for(int i=0; i<randomCount; i++)
				{
					m_EnemyWave.Enqueue(members[i]);
				}
				
			}

			// assuming all paths are loaded in order, just display the first portal
			m_PathTrail.SetWavePath(m_EnemyWavePaths[0]);
			// The portal opens at the gate of the last group's path.
			m_PortalPathId = lastPathIndex;
		}
		else
		{
			// Once this is set, Update stops asking for waves, and DeactivateEnemy starts the win
			// coroutine when the last enemy goes.
			m_IsNoMoreWaves = true;
			
			// The last wave's enemies may all be gone before its last delay ended, also in a
			// game saved then and loaded.
			if( m_ActiveEnemies.Count == 0 )
			{
				StartCoroutine(OnLastEnemyKilled());
			}
		}
	}
	
	/// <summary>
	/// Upon loading a saved game, this will construct the paths used in the current wave, and also queue the wave
	/// members properly. This will only be called if the member count is greater than 0.
	/// </summary>
	private void LoadOngoingWave()
	{
		// Re-queues the saved members in saved order and, as LoadNextWave does, adds path cells
		// whenever the id changes from the previous member. InitializeSaved already restored the
		// start delay and enemy gap.
		int lastPathIndex = -1;
		
		int count = EnemyCountWave;
		for(int i=0; i<count; i++ )
		{
			int enemyClass = WaveEnemyClasses[i];
			int pathId = WaveEnemyPathIds[i];
			float delayTillNext = WaveEnemyDelayTillNext[i];
			bool hasCollectable = WaveEnemyHasCollectables[i];
			
			WaveMember enemy = new WaveMember(enemyClass, pathId, delayTillNext, hasCollectable);
			m_EnemyWave.Enqueue(enemy);
			
			if( lastPathIndex != pathId )
			{
				List<HexagonMap.HexaCell> pathCells = new List<HexagonMap.HexaCell>();
				EarthControl.GetSingleton().GetEnemyPathCells(ref pathCells, pathId);
				m_EnemyWavePaths.Add(pathCells);
				lastPathIndex = pathId;
			}
		}
		
		if( m_EnemyWavePaths.Count > 0 )
		{
			// assuming all paths are loaded in order, show the first portal path
			m_PathTrail.SetWavePath(m_EnemyWavePaths[0]);
			
			// we should also setup the portal gate location with the first integer id in the WaveEnemyPathIds
			m_EntryPortal.SetEntryGate(GetEntryGateForPath(WaveEnemyPathIds[0]));
		}
	}
	
	/// <summary>
	/// Moves each collectable member from the front to a random later slot. With 5 members and 2
	/// collectables, i=1 swaps with a slot from 2 to 4, then i=0 swaps with a slot from 1 to 4.
	/// Nothing changes with no collectables or a single member, and it returns early when
	/// collectables reach the member count.
	/// </summary>
	private void RandomizeSubGroup(ref WaveMember[] members, int arraySize, int collects)
	{
		if( collects > 0 && arraySize > 1 )
		{
			if( collects >= arraySize )
			{
				Debug.LogWarning("EnemyControl.RandomizeSubGroup() Collects are greater than or equal to enemy count. Not randomizing.");
				return;
			}
			
			for(int i=collects-1; i>=0; i--)
			{
				int randomRight = Random.Range(i+1, arraySize);
				SwapWaveMembers(ref members[i], ref members[randomRight]);
			}
		}
	}
	
	/// <summary>
	/// Swaps the two array slots themselves through ref parameters.
	/// </summary>
	private void SwapWaveMembers(ref WaveMember left, ref WaveMember right)
	{
		WaveMember temp = left;
		left = right;
		right = temp;
	}
	
	/// <summary>
	/// Disables the pause button, waits five seconds of scaled game time, then reports the win to
	/// the GUI.
	/// </summary>
	private IEnumerator OnLastEnemyKilled()
	{
		Debug.Log("EnemyControl.OnLastEnemyKilled()");
		if( GuiControl.GetSingleton().PauseButton ){
			GuiControl.GetSingleton().PauseButton.SetControlState( UIButton.CONTROL_STATE.DISABLED );
        }
		yield return new WaitForSeconds(5.0f);
		GuiControl.GetSingleton().OnGameWon();
	}
	
	/// <summary>
	/// Path ids index EnemyGates directly; any id outside the array, including -1, gives null and a
	/// warning.
	/// </summary>
	private GameObject GetEntryGateForPath(int pathId)
	{
		if( pathId >= 0 && pathId < EnemyGates.Length )
			return EnemyGates[pathId];
		
		Debug.LogWarning("EnemyControl.GetEntryGateForPath() No Gate available for path id: " + pathId);
		return null;
	}
	#endregion // Private Methods
	

	
	#region WaveMember Implementation
	/// <summary>
	/// Immutable record of one queued spawn: enemy class, path id, the wait after it, and the
	/// collectable flag.
	/// </summary>
	private class WaveMember
	{
		int m_Class;
		int m_PathIndex;
		float m_DelayTillNext;
		bool m_HasCollectable;
		public WaveMember( int enemyClass, int pathIndex, float timeDelay, bool hasCollectable )
		{
			m_Class = enemyClass;
			m_PathIndex = pathIndex;
			m_DelayTillNext = timeDelay;
			m_HasCollectable = hasCollectable;
		}
		
		public int EnemyClass { get { return m_Class; } }
		public float DelayTillNextEnemy { get { return m_DelayTillNext; } }
		public bool HasCollectable { get { return m_HasCollectable; } }
		public int PathIndex { get { return m_PathIndex; } }
	}
	#endregion // WaveMember Implementation

	
	#region EntryPathTrail Implementation
	/// <summary>
	/// Shows the route of the coming wave as pooled waypoint markers on hexagon cells, with a light
	/// moving along them. SetWavePath places the markers, and Update steps a four-frame band of
	/// animations every 0.1 s.
	/// </summary>
	private class EntryPathTrail
	{
		private readonly float Delay = 0.1f;
		private ObjectPool m_WaypointPool;
		/// <summary>
		/// Holds the PackedSprite of each marker's SpotSprite child; the pooled marker object is
		/// reached through transform.parent.
		/// </summary>
		private List<PackedSprite> m_WaypointSprites;
		private int m_Size;
		private float m_Time;
		private int m_HeadIndex;
		
		public EntryPathTrail(GameObject pathSpotPrefab)
		{
			m_WaypointPool = new ObjectPool(pathSpotPrefab, 20, true, null);
			m_WaypointSprites = new List<PackedSprite>();
		}
		
		/// <summary>
		/// Reuses markers already placed before spawning more. With more cells than markers it
		/// moves the existing ones and creates the rest; with fewer it moves those that fit and
		/// recycles the surplus; with equal counts it only moves them. The moving light restarts
		/// from the start of the path.
		/// </summary>
		public void SetWavePath(List<HexagonMap.HexaCell> enemyPath)
		{
			if( m_WaypointSprites.Count > 0 )
			{
				HexagonMap.HexagonRegion region;
				// A cell with no region is skipped: where there are more sprites than cells it takes
				// none, otherwise the sprite at its index stays where it was.
				if( m_WaypointSprites.Count < enemyPath.Count )
				{
					// putting up where it is stored so far, items are created
					int itemIndex = 0;
					foreach( PackedSprite item in m_WaypointSprites )
					{
						if( EarthControl.GetSingleton().GetHexagonRegionByCell(enemyPath[itemIndex], out region) )
						{
							GameObject obj = item.transform.parent.gameObject;
							obj.transform.position = region.Center;
							obj.transform.rotation = region.Orientation;
							// play regular animation
							item.PlayAnim(0);
						}
						itemIndex++;
					}
					
					// rest of the enemyPath needs creating
					for( ; itemIndex<enemyPath.Count; itemIndex++)
					{
						CreateNewWaypoint(enemyPath[itemIndex]);
					}
				}
				else if( m_WaypointSprites.Count > enemyPath.Count )
				{
					// here we reused the first parts of the sprites
					int iPath = 0;
					foreach( HexagonMap.HexaCell cell in enemyPath )
					{
						if( EarthControl.GetSingleton().GetHexagonRegionByCell(cell, out region) )
						{
							GameObject obj = m_WaypointSprites[iPath].transform.parent.gameObject;
							obj.transform.position = region.Center;
							obj.transform.rotation = region.Orientation;
							m_WaypointSprites[iPath].PlayAnim(0);
							iPath++; // count the amount we use so that we can remove the remainder
						}
						
					}
					
					// Sprites from iPath on are recycled and then cut from the list, so m_Size
					// counts only markers in use.
					for( int iRemove=iPath; iRemove<m_WaypointSprites.Count; iRemove++ )
					{
						GameObject waypoint = m_WaypointSprites[iRemove].transform.parent.gameObject;
						m_WaypointSprites[iRemove] = null;
						m_WaypointPool.Recycle(waypoint);
					}
					int removeAmount = m_WaypointSprites.Count - iPath;
					m_WaypointSprites.RemoveRange(iPath, removeAmount);
					
				}
				else
				{
					// otherwise the cells are same size, just loop through and reuse:
					for(int i=0; i<m_WaypointSprites.Count; i++)
					{
						if( EarthControl.GetSingleton().GetHexagonRegionByCell(enemyPath[i], out region) )
						{
							GameObject obj = m_WaypointSprites[i].transform.parent.gameObject;
							obj.transform.position = region.Center;
							obj.transform.rotation = region.Orientation;
							m_WaypointSprites[i].PlayAnim(0);
						}
					}
				}
			}
			else
			{
				// just create them
				for(int i=0; i<enemyPath.Count; i++)
				{
					CreateNewWaypoint(enemyPath[i]);
				}
			}
			
			// common setup
			m_Size = m_WaypointSprites.Count;
			m_Time = 0.0f;
			m_HeadIndex = -1;
		}
		
		/// <summary>
		/// Waits until at least Delay seconds have gathered, then moves the head one marker. The
		/// head runs from 0 to m_Size+2 before wrapping, so the trailing frames run off the end:
		/// with 5 markers the head goes 0 to 7, and at 7 only marker 4 is set back to animation 0.
		/// </summary>
		public void Update(float deltaTime)
		{
			if( m_Time < Delay ) // keep looping until entire node is cleared
			{
				m_Time += deltaTime;
				return;
			}
			
			m_HeadIndex++;
			if( m_HeadIndex >= m_Size + 3 )
				m_HeadIndex = 0;
			
			// set the new "HeadIndex" to first node animation
			SetWaypointAnim(m_HeadIndex, 3);
			
			// "Torso" to second node animation
			SetWaypointAnim(m_HeadIndex - 1, 2);

			// "Tail" to third node animation
			SetWaypointAnim(m_HeadIndex - 2, 1);
			
			// finally end of trailing node animation
			SetWaypointAnim(m_HeadIndex - 3, 0);
			
			m_Time = 0.0f;
		}
		
		private void SetWaypointAnim(int indexWaypoint, int indexAnim)
		{
			// Indices below 0 or at or past m_Size are ignored, which lets the head and its tail
			// start before and end after the path.
			if( indexWaypoint >= 0 && indexWaypoint < m_Size )
			{
				m_WaypointSprites[indexWaypoint].PlayAnim(indexAnim);
			}
		}
		
		/// <summary>
		/// Cells without a hexagon region get no marker, so the sprite list can be shorter than the
		/// path.
		/// </summary>
		private void CreateNewWaypoint(HexagonMap.HexaCell cell)
		{
			HexagonMap.HexagonRegion region;
			if( EarthControl.GetSingleton().GetHexagonRegionByCell(cell, out region) )
			{
				GameObject waypoint = m_WaypointPool.Spawn();
				waypoint.transform.position = region.Center;
				waypoint.transform.rotation = region.Orientation;
				GameObject spotSprite = waypoint.transform.FindChild("SpotSprite").gameObject;
				PackedSprite packedSprite = spotSprite.GetComponent<PackedSprite>();
				packedSprite.PlayAnim(0);
				m_WaypointSprites.Add(packedSprite);
			}
		}
	}
	#endregion // EntryPathTrail implementation
	
	#region EntryPortal Implementation
	/// <summary>
	/// One instantiated portal object placed at a gate, with appear, looping stay and disappear
	/// animations chained by the completion callback; it registers as pausable on its own.
	/// </summary>
	private class EntryPortal: IPausable
	{
		/// <summary>
		/// Never assigned, so it holds 0, the animation Show plays first.
		/// </summary>
		private readonly int AnimAppear;
		private readonly int AnimStay = 1;
		private readonly int AnimDisappear = 2;
		private GameObject m_PortalObject;
		private PackedSprite m_PortalSprite;
		
		public EntryPortal(GameObject portalPrefab)
		{
			m_PortalObject = GameObject.Instantiate(portalPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			GameObject spriteObject = m_PortalObject.transform.FindChild("PortalSprite").gameObject;
			m_PortalSprite = spriteObject.GetComponent<PackedSprite>();
			if( m_PortalSprite != null )
			{
				m_PortalSprite.SetAnimCompleteDelegate( new SpriteBase.AnimCompleteDelegate(OnAnimationComplete) );
			}
			else
			{
				Debug.LogWarning("EntryPortal.EntryPortal() Cannot find component PackedSprite in GameObject 'PortalSprite'.");
			}
		}
		
		public void SetEntryGate(GameObject entryGate)
		{
			// A null gate leaves the portal where it was.
			if( entryGate != null )
			{
				m_PortalObject.transform.position = entryGate.transform.position;
				m_PortalObject.transform.rotation = entryGate.transform.rotation;
			}
			else
			{
				Debug.LogWarning("EnemyControl.EntryPortal.SetEntryGate() Entry gate object cannot be null.");
			}
		}
		
		/// <summary>
		/// Starts portal animation and waits until complete, then disables portal.
		/// </summary>
		public void ClosePortal()
		{
			// OnAnimationComplete hides the object once this animation ends.
			m_PortalSprite.PlayAnim(AnimDisappear);
		}
		
		/// <summary>
		/// Show the portal in head up mode.
		/// </summary>
		public void Show()
		{
			m_PortalObject.SetActiveRecursively(true);
			m_PortalSprite.PlayAnim(AnimAppear);
		}
		
		/// <summary>
		/// Turns off the portal.
		/// </summary>
		public void Hide()
		{
			m_PortalObject.SetActiveRecursively(false);
		}
		
		#region IPausable Members
		public void OnPauseGame()
		{
			m_PortalSprite.PauseAnim();
		}
		
		public void OnResumeGame()
		{
			m_PortalSprite.UnpauseAnim();
		}
		
		public void RegisterObject()
		{
			LevelManager.GetSingleton().RegisterPausableObject(this);
		}
		#endregion
		
		/// <summary>
		/// The end of appear leads into the looping stay animation, and the end of disappear hides
		/// the object.
		/// </summary>
		private void OnAnimationComplete(SpriteBase sprite)
		{
			if( m_PortalSprite.CurAnimIndex == AnimAppear )
			{
				m_PortalSprite.PlayAnim(AnimStay); // play halo rotation
			}
			else if( m_PortalSprite.CurAnimIndex == AnimDisappear )
			{
				Hide();
			}
		}
	}
	#endregion // EntryPortal Implementation
}
