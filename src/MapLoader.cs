/*
 * Loads one level description from a Unity text resource, decodes it as JSON and keeps the result
 * in a single shared instance for the rest of the game to read. LoadMapData is the entry point: it
 * reads the resource, clears any earlier load and hands the root JSON object to ParseMapData.
 * ParseMapData fills the sections in a fixed order: resources, towers, unlocks, enemy paths,
 * batteries, tile lists, then waves. A failing section logs and returns false, and the sections
 * filled before it stay filled. The getters return the internal lists themselves rather than
 * copies, and two of them build a derived list from the waves on first call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MapLoader
{
	// Map background and difficulty data.
	private uint m_InitialResourceCount;					// The amount of money player will start at.
	/// <summary>
	/// Set to true before parsing starts, so it is true even after a failed parse; the next
	/// LoadMapData then clears the partial data.
	/// </summary>
	private bool m_IsMapLoaded;								// Check if map is loaded with ClearMapData() and ParseMapData().

	// Map data.
	private List<List<HexagonMap.HexaCell>> m_EnemyPaths;	// Enemy path has a list of cells (hexagon map).
	private List<EnemyWave> m_EnemyWaves;					// A list of EnemyWave for a game mode.
	private List<Battery> m_Batteries;						// A list of enemy batteries in the map.

	// Tiles used for the map.
	private List<HexagonMap.HexaCell> m_TileTowerables;
	private List<HexagonMap.HexaCell> m_TilePath;
	private List<HexagonMap.HexaCell> m_TileDummies;

	// Cached data.
	private List<int> m_EnemyList = new List<int>();
	private List<float> m_WaveStartTimes = new List<float>();
	private bool m_IsCustomizableTowers = true;				// If game mode is adaptive, player can customize towers.
	private int m_TowerSlotCount;
	private List<TowerClass> m_TowersPreFixed;
	private List<TowerClassState> m_TowersUnlocked;
	/// <summary>
	/// Sum of Collectables over every parsed wave group; only ClearMapData resets it.
	/// </summary>
	private int m_TotalCollectables;

	// Singleton instance.
	private static MapLoader m_Instance = null;
	/// <summary>
	/// Private, so GetSingleton is the only way to obtain an instance.
	/// </summary>
	private MapLoader()
	{
		m_EnemyPaths = new List<List<HexagonMap.HexaCell>>();
		m_EnemyWaves = new List<EnemyWave>();
		m_Batteries = new List<Battery>();

		m_TileTowerables = new List<HexagonMap.HexaCell>();
		m_TilePath = new List<HexagonMap.HexaCell>();
		m_TileDummies = new List<HexagonMap.HexaCell>();

		m_TowersPreFixed = new List<TowerClass>();
		m_TowersUnlocked = new List<TowerClassState>();
	}
	/// <summary>
	/// Creates the instance on first call and returns that same instance on every later call.
	/// </summary>
	public static MapLoader GetSingleton()
	{
		if(m_Instance == null)
		{
			m_Instance = new MapLoader();
		}
		return m_Instance;
	}

	// Public interface.
	public bool IsMapLoaded { get { return m_IsMapLoaded; } }
	public bool IsCustomizableTowers { get { return m_IsCustomizableTowers; } }
	public int TotalCollectables { get { return m_TotalCollectables; } }
	public uint GetInitialResourceCount()
	{
		return m_InitialResourceCount;
	}
	public int GetEnemyPathCount()
	{
		return m_EnemyPaths.Count;
	}
	/// <summary>
	/// Index matches the path's position in the JSON 'EnemyPaths' array; an out-of-range id returns
	/// null instead of throwing, e.g. with 2 paths, id 2 gives null.
	/// </summary>
	public List<HexagonMap.HexaCell> GetEnemyPath(int id)
	{
		if(id >= 0 && id < m_EnemyPaths.Count)
		{
			return m_EnemyPaths[id];
		}
		return null;
	}
	/// <summary>
	/// Returns the loader's own list, so changes made by a caller change the loaded map data.
	/// </summary>
	public List<HexagonMap.HexaCell> GetTowerables()
	{
		return m_TileTowerables;
	}
	public List<HexagonMap.HexaCell> GetPathTiles()
	{
		return m_TilePath;
	}
	public List<HexagonMap.HexaCell> GetDummyTiles()
	{
		return m_TileDummies;
	}
	public Battery GetBattery(int id)
	{
		if(id >= 0 && id < m_Batteries.Count)
		{
			return m_Batteries[id];
		}
		return null;
	}
	public List<EnemyWave> GetEnemyWaves()
	{
		return m_EnemyWaves;
	}
	/// <summary>
	/// Collects distinct enemy class ids in order of first appearance across all waves, e.g. waves
	/// [3,1] and [1,5] give [3,1,5].
	/// </summary>
	public List<int> GetEnemyTypes()
	{
		// Cached, return if already computed.
		if(m_EnemyList.Count == 0)
		{
			foreach(EnemyWave wave in m_EnemyWaves)
			{
				List<int> enemyList = wave.GetEnemyList();
				foreach(int enemy in enemyList)
				{
					if(!m_EnemyList.Contains(enemy))
					{
						m_EnemyList.Add(enemy);
					}
				}
			}
		}
		return m_EnemyList;
	}
	/// <summary>
	/// One entry per wave, in wave order, holding that wave's StartDelay; cached the same way as
	/// GetEnemyTypes and reset only by ClearMapData.
	/// </summary>
	public List<float> GetWaveStartTimes()
	{
		// Cache, return if already computed.
		if(m_WaveStartTimes.Count == 0)
		{
			foreach(EnemyWave wave in m_EnemyWaves)
			{
				m_WaveStartTimes.Add(wave.StartDelay);
			}
		}
		return m_WaveStartTimes;
	}
	public int GetTowerSlotCount()
	{
		return m_TowerSlotCount;
	}
	public List<TowerClass> GetTowersPreFixed()
	{
		return m_TowersPreFixed;
	}
	public List<TowerClassState> GetTowersUnlocked()
	{
		return m_TowersUnlocked;
	}

	// Load map data: Background and enemy path map data.
	public bool LoadMapData(string filename)
	{
		// The name is a path under a Resources folder; a missing or non-text asset yields null and
		// the method fails before touching existing data.
		var textFile = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
		StringReader input_stream = textFile != null ? new StringReader(textFile.text) : null;
		if(input_stream == null)
		{
			Debug.LogError("MapLoader.LoadMap() : Error creating StringReader instance.");
			return false;
		}
		
		// Clear map data before loading again (for testing purpose only).
		if(m_IsMapLoaded)
		{
			ClearMapData();
		}
		
		// Read all the text to memory to make the object dynamically parsable.
		string input_text = input_stream.ReadToEnd();
		
		// Get the JSON object recursively.
		object parsedObject;
		// The root must decode to a JSON object (a Hashtable); an array or scalar root falls
		// through to return false without any log.
		if(Json.JsonParser.GetSingleton().JsonDecode(input_text, out parsedObject))
		{
			Hashtable input_root = parsedObject as Hashtable;
			if(input_root != null)
			{
				// Flag set before parsing so that a failed parse still triggers ClearMapData on
				// the next load.
				m_IsMapLoaded = true;
				return ParseMapData(input_root);
			}
			else
			{
				// Error: Input data is incorrect.
			}
		}
		else
		{
			// Error when parsing JSON input text.
		}
		
		return false;
	}
	/// <summary>
	/// Restores every field to its constructor state, including both caches, so the getters
	/// recompute from the next map.
	/// </summary>
	public void ClearMapData()
	{
		// Reset map background and difficulty data.
		m_InitialResourceCount = 0;
		
		// Reset map data.
		m_EnemyPaths.Clear();
		m_EnemyWaves.Clear();
		m_Batteries.Clear();
		
		// Clear cached data.
		m_TileTowerables.Clear();
		m_TilePath.Clear();
		m_TileDummies.Clear();
		m_EnemyList.Clear();
		m_WaveStartTimes.Clear();
		m_IsCustomizableTowers = true;
		m_TowerSlotCount = 0;
		m_TowersPreFixed.Clear();
		m_TowersUnlocked.Clear();

		// Reset flags.
		m_TotalCollectables = 0;
		m_IsMapLoaded = false;
	}

	/// <summary>
	/// Required sections are ResourceCount, TowerSlots or TowerClasses, EnemyPaths, TowerableTiles,
	/// PathTiles, DummyTiles and EnemyWaves; TowerUnlocks and Batteries may be missing. The three
	/// tile lists are appended to, not cleared here, so they rely on ClearMapData having run first.
	/// </summary>
	private bool ParseMapData(Hashtable table)
	{
		// Get initial resource value.
		if( table["ResourceCount"] == null || !uint.TryParse(table["ResourceCount"].ToString(), out m_InitialResourceCount) )
		{
			LogParsingError("Error loading 'ResourceCount'.");
			return false;
		}

		// Get customizable tower info.
		if(table.ContainsKey("TowerSlots"))
		{
			// Customizable tower mode.
			m_IsCustomizableTowers = true;
			if (!int.TryParse(table["TowerSlots"].ToString(), out m_TowerSlotCount))
			{
				// Parsing error.
				LogParsingWarning("Error parsing 'TowerSlots'. Using default count of 5.");
			}
		}
		else
		{
			// Pre-fixed tower mode.
			m_IsCustomizableTowers = false;
			// Pre-fixed mode needs a non-empty TowerClasses array; each entry's text is turned
			// into a TowerClass by TowerProperties.
			ArrayList towerClasses = table["TowerClasses"] as ArrayList;
			if(towerClasses != null && towerClasses.Count > 0)
			{
				m_TowersPreFixed.Clear();
				for(int i = 0; i < towerClasses.Count; i++)
				{
					string towerStr = towerClasses[i].ToString();
					TowerClass tower = TowerProperties.GetSingleton().GetTowerClassForString(towerStr);
					m_TowersPreFixed.Add(tower);
				}
			}
			else
			{
				LogParsingError("Invalid 'TowerClasses' ArrayList.");
				return false;
			}
		}
		
		// Get tower unlocks.
		ArrayList towerUnlocks = table["TowerUnlocks"] as ArrayList;
		// A missing array only warns and leaves no unlocks, but one malformed entry below aborts
		// the whole load.
		if(towerUnlocks != null)
		{
			m_TowersUnlocked.Clear();
			for(int i = 0; i < towerUnlocks.Count; i++)
			{
				Hashtable unlocks = towerUnlocks[i] as Hashtable;
				if(unlocks == null || unlocks["Class"] == null || unlocks["State"] == null)
				{
					LogParsingError("Invalid 'TowerUnlocks' entry.");
					return false;
				}
				string towerStr = unlocks["Class"].ToString();
				string stateStr = unlocks["State"].ToString();
				TowerClass tower = TowerProperties.GetSingleton().GetTowerClassForString(towerStr);
				TowerState state = TowerProperties.GetSingleton().GetTowerStateForString(stateStr);
				m_TowersUnlocked.Add(new TowerClassState(tower, state));
			}
		}
		else
		{
			LogParsingWarning("Error parsing 'TowerUnlocks'. Using default zero.");
			m_TowersUnlocked.Clear();
		}

		// Get enemy paths.
		m_EnemyPaths.Clear();
		// Each path is a non-empty array of [i, j] cell pairs; an empty path or any bad cell
		// aborts the load.
		ArrayList enemyPaths = table["EnemyPaths"] as ArrayList;
		if(enemyPaths != null && enemyPaths.Count > 0)
		{
			// Parse all enemy path cells.
			for(int i = 0; i < enemyPaths.Count; i++)
			{
				ArrayList pathArray = enemyPaths[i] as ArrayList;
				if(pathArray != null && pathArray.Count > 0)
				{
					List<HexagonMap.HexaCell> pathCells = new List<HexagonMap.HexaCell>();
					for(int j = 0; j < pathArray.Count; j++)
					{
						ArrayList cellArray = pathArray[j] as ArrayList;
						HexagonMap.HexaCell cell;
						if(ParseHexagonCell(cellArray, out cell))
						{
							pathCells.Add(cell);
						}
						else
						{
							LogParsingError("Failed to load enemy path cell.");
							return false;
						}
					}
					m_EnemyPaths.Add(pathCells);
				}
				else
				{
					LogParsingError("Incorrect enemy path ArrayList.");
					return false;
				}
			}
		}
		else
		{
			LogParsingError("Error in 'EnemyPaths' ArrayList.");
			return false;
		}

		// Get batteries.
		m_Batteries.Clear();
		ArrayList batteries = table["Batteries"] as ArrayList;
		// A missing or empty array means no batteries; entries that are not objects are skipped
		// without a message.
		if(batteries != null && batteries.Count > 0)
		{
			for(int i = 0; i < batteries.Count; i++)
			{
				Hashtable battery = batteries[i] as Hashtable;
				if(battery != null)
				{
					ArrayList cellArray = battery["Cell"] as ArrayList;
					HexagonMap.HexaCell cell;
					if(!ParseHexagonCell(cellArray, out cell))
					{
						LogParsingError("Failed to load battery '" + i.ToString() + "' cell index.");
						return false;
					}

					int strength;
					if(!int.TryParse(battery["Strength"].ToString(), out strength))
					{
						LogParsingError("Error loading battery '" + i.ToString() + "' strength.");
						return false;
					}

					List<AttackPath> attackLines = new List<AttackPath>();
					ArrayList attackPaths = battery["AttackPaths"] as ArrayList;
					if(attackPaths != null && attackPaths.Count > 0)
					{
						for(int j = 0; j < attackPaths.Count; j++)
						{
							Hashtable line = attackPaths[j] as Hashtable;
							if(line != null)
							{
								int pathId;
								// Unlike the other fields, a bad PathId only logs an error, and
								// loading continues with the value TryParse leaves, 0.
								if(!int.TryParse(line["PathId"].ToString(), out pathId))
								{
									LogParsingError("Failed to load AttachPath Id.");
								}

								List<HexagonMap.HexaCell> attackPath = new List<HexagonMap.HexaCell>();
								ArrayList path = line["Path"] as ArrayList;
								// A missing or empty Path gives an attack path with no cells.
								if(path != null && path.Count > 0)
								{
									ParseHexagonCellArray(path, attackPath);
								}

								attackLines.Add( new AttackPath(pathId, attackPath) );
							}
						}
					}

					m_Batteries.Add(new Battery(cell, strength, attackLines));
				}
			}
		}

		// Get towerable cells.
		ArrayList towerableTiles = table["TowerableTiles"] as ArrayList;
		// At least one towerable cell is required.
		if(towerableTiles != null && towerableTiles.Count > 0)
		{
			if( !ParseHexagonCellArray(towerableTiles, m_TileTowerables) )
			{
				LogParsingError("Failed to load towerable tiles.");
				return false;
			}
		}
		else
		{
			LogParsingError("Error in 'TowerableTiles' ArrayList.");
			return false;
		}

		// Get path cells.
		ArrayList pathTiles = table["PathTiles"] as ArrayList;
		if(pathTiles != null && pathTiles.Count > 0)
		{
			if( !ParseHexagonCellArray(pathTiles, m_TilePath) )
			{
				LogParsingError("Failed to load path tiles.");
				return false;
			}
		}
		else
		{
			LogParsingError("Error in 'PathTiles' ArrayList.");
			return false;
		}

		// Get dummy cells.
		ArrayList dummyTiles = table["DummyTiles"] as ArrayList;
		// Must be present but, unlike the two lists above, may be an empty array.
		if(dummyTiles != null)
		{
			if( !ParseHexagonCellArray(dummyTiles, m_TileDummies) )
			{
				LogParsingError("Failed to load dummy tiles.");
				return false;
			}
		}
		else
		{
			LogParsingError("Error in 'DummyTiles' ArrayList.");
			return false;
		}
		
		// Get enemy waves.
		ArrayList enemyWaves = table["EnemyWaves"] as ArrayList;
		// ParseEnemyWaves checks for null itself, so a missing section fails there.
		if( !ParseEnemyWaves(enemyWaves) )
		{
			LogParsingError("Error parsing 'EnemyWaves'.");
			return false;
		}

		return true;
	}
	/// <summary>
	/// Expects exactly two elements, parsed as integers into the cell's two indices, e.g. [3, 7]
	/// gives HexaCell(3, 7); on any failure the out cell is null.
	/// </summary>
	private bool ParseHexagonCell(ArrayList array, out HexagonMap.HexaCell cell)
	{
		cell = null;
		if(array != null && array.Count == 2)
		{
			int i;
			if(!int.TryParse(array[0].ToString(), out i))
			{
				LogParsingError("Incorrect latitude index.");
				return false;
			}
			int j;
			if(!int.TryParse(array[1].ToString(), out j))
			{
				LogParsingError("Incorrect longitude index.");
				return false;
			}
			cell = new HexagonMap.HexaCell(i, j);
			return true;
		}
		else
		{
			LogParsingError("Incorrect cell definition.");
		}
		return false;
	}
	/// <summary>
	/// Appends to the caller's list and stops at the first bad cell, so cells parsed before it stay
	/// in the list.
	/// </summary>
	private bool ParseHexagonCellArray(ArrayList array, List<HexagonMap.HexaCell> cellList)
	{
		for(int i = 0; i < array.Count; i++)
		{
			ArrayList cellArray = array[i] as ArrayList;
			HexagonMap.HexaCell cell;
			if(ParseHexagonCell(cellArray, out cell))
			{
				cellList.Add(cell);
			}
			else
			{
				LogParsingError("Failed to load cell array.");
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Clears the wave list, then requires a non-empty array whose entries are objects with a float
	/// StartDelay and a valid Wave list. Failures return false without their own log, leaving waves
	/// already added in place; the caller logs the error.
	/// </summary>
	private bool ParseEnemyWaves(ArrayList array)
	{
		m_EnemyWaves.Clear();
		if(array != null && array.Count > 0)
		{
			for(int i = 0; i < array.Count; i++)
			{
				Hashtable table = array[i] as Hashtable;
				if(table != null)
				{
					float startDelay;
					if(!float.TryParse(table["StartDelay"].ToString(), out startDelay))
					{
						return false;
					}
					EnemyWave wave = new EnemyWave(startDelay);

					ArrayList items = table["Wave"] as ArrayList;
					if(!ParseEnemyWaveItems(items, ref wave))
					{
						return false;
					}

					m_EnemyWaves.Add(wave);
				}
				else
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Adds one EnemyWaveGroup per valid item to the wave. An empty or missing item list fails the
	/// wave, but an item that is not an object, or that does not have exactly 7 keys, is skipped
	/// with only a warning. For example, an item with an eighth key is dropped entirely.
	/// </summary>
	private bool ParseEnemyWaveItems(ArrayList items, ref EnemyWave enemyWave)
	{
		if(items != null && items.Count > 0)
		{
			for(int i = 0; i < items.Count; i++)
			{
				Hashtable item = items[i] as Hashtable;
				// The 7 keys read below are EnemyClass, PathIndex, MinCount, MaxCount, MinDelay,
				// MaxDelay and Collectables.
				if(item != null && item.Keys.Count == 7)
				{
					int enemyClass;
					if(!int.TryParse(item["EnemyClass"].ToString(), out enemyClass))
					{
						LogParsingError("Error parsing int 'EnemyClass'.");
						return false;
					}
					int pathIndex;
					if(!int.TryParse(item["PathIndex"].ToString(), out pathIndex))
					{
						LogParsingError("Error parsing int 'PathIndex'.");
						return false;
					}
					int minCount;
					if( !int.TryParse(item["MinCount"].ToString(), out minCount) )
					{
						LogParsingError("Error parsing int 'MinCount'.");
						return false;
					}
					int maxCount;
					if( !int.TryParse(item["MaxCount"].ToString(), out maxCount) )
					{
						LogParsingError("Error parsing int 'MaxCount'.");
						return false;
					}
					float minDelay;
					if( !float.TryParse(item["MinDelay"].ToString(), out minDelay) )
					{
						LogParsingError("Error parsing float 'MinDelay'.");
						return false;
					}
					float maxDelay;
					if( !float.TryParse(item["MaxDelay"].ToString(), out maxDelay) )
					{
						LogParsingError("Error parsing float 'MaxDelay'.");
						return false;
					}
					int collectables;
					if( !int.TryParse(item["Collectables"].ToString(), out collectables) )
					{
						LogParsingError("Error parsing int 'Collectables'.");
						return false;
					}
					// Added as each group parses, so groups from a wave list that fails later
					// still count until ClearMapData.
					m_TotalCollectables += collectables;
					
					EnemyWaveGroup subItem = new EnemyWaveGroup(enemyClass, pathIndex, minCount, maxCount, minDelay, maxDelay, collectables);
					enemyWave.AddSubItem(subItem);
				}
				else
				{
					LogParsingWarning("Incorrect wave item definition.");
				}
			}
			return true;
		}
		return false;
	}

	// Helper functions.
	private void LogParsingError(string message)
	{
		// Both helpers prefix the message with the parsing method's name, so map errors are easy
		// to find in the Unity log.
		Debug.LogError("MapLoader.ParseMapData() : " + message);
	}
	private void LogParsingWarning(string message)
	{
		Debug.LogWarning("MapLoader.ParseMapData() : " + message);
	}
	
	// Debug: Print all key-values.
	private void PrintHashtable(Hashtable table)
	{
		// Prints only the top-level entries; nested arrays and objects appear as their type's
		// ToString text.
		foreach (DictionaryEntry entry in table)
		{
			Debug.Log("key: " + entry.Key.ToString() + ", value: " + entry.Value.ToString());
		}
	}
	private void PrintEnemyWaves()
	{
		int waveCount = 0;
		foreach(EnemyWave wave in m_EnemyWaves)
		{
			Debug.Log("Wave (" + waveCount.ToString() + ")...");
			EnemyWaveGroup subWave;
			// Walks each wave's groups by calling GetNextSubItem until it returns null.
			while( (subWave = wave.GetNextSubItem()) != null)
			{
				Debug.Log("--> class: " + subWave.EnemyClass + ", minCount: " + subWave.MinCount + ", maxCount: " + subWave.MaxCount + ", minDelay: " + subWave.MinTimeDelay + ", maxDelay: " + subWave.MaxTimeDelay + ", collectables: " + subWave.Collectables);
			}
			waveCount++;
		}
	}
}
