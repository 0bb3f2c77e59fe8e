/*
 * Keeps the purchase state of each tower class in a lazily created singleton. The data is loaded
 * from a saved JSON text file named "towers", or from a Resources TextAsset when that read fails.
 * LoadTowerData decodes the JSON into a list of class and state pairs. SetTowerState marks the
 * data dirty, and SaveTowerData encodes the list back to JSON and writes it only when dirty.
 * Lookups scan the list in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Json;

/// <summary>
/// Pairs a fixed tower class with a mutable state.
/// </summary>
public class TowerClassState
{
	/* Members */
	private TowerClass m_Class;
	private TowerState m_State;
	
	
	/* Methods */
	public TowerClassState(TowerClass towerClass, TowerState towerState)
	{
		m_Class = towerClass;
		m_State = towerState;
	}
	
	/* Properties */
	public TowerClass Type
	{
		get { return m_Class; }
	}
	
	public TowerState State
	{
		get { return m_State; }
		set
		{
			m_State = value;
		}
	}
}

public class TowerAvailability
{
	/* Members */
	private List<TowerClassState> m_Towers = null;
	
	/// <summary>
	/// The same name is used for the saved file and for the Resources asset.
	/// </summary>
	private readonly string FileName = "towers";
	
	private bool m_IsDirty;
	private static TowerAvailability m_Instance = null;
	
	
	/* Methods */
	private TowerAvailability() { LoadTowerData(); }
	
	public static TowerAvailability GetSingleton()
	{
		if (m_Instance == null)
			m_Instance = new TowerAvailability();
			
		return m_Instance;
	}
	
	/* Properties */
	public bool IsDirty
	{
		get { return m_IsDirty; }
	}
	
	/* Private methods */
	private void DecodeTowerData(Hashtable towerdata)
	{
		// Each decode replaces the whole list.
		m_Towers = new List<TowerClassState>();
		
		// Expects a "Towers" array of objects, each with "ClassId" and "State" keys.
		ArrayList list = towerdata["Towers"] as ArrayList;
		for (int index = 0; index < list.Count; index ++)
		{
			Hashtable itemHash = list[index] as Hashtable;
			if (itemHash != null)
			{
				TowerClass towerClass = TowerClass.Null;
				
				// parse class as integer
				int classId = 0;
				// If parsing fails, classId stays 0, is still mapped, and the item is still added.
				bool ok = int.TryParse(itemHash["ClassId"].ToString(), out classId);
				if (!ok)
				{
					Debug.LogWarning("TowerAvailability.ParseTowerData() "
							+ "Error parsing 'ClassId' for item: " + index);
				}
				
				// Map integer to Tower class
				towerClass = TowerProperties.GetSingleton()
					.GetTowerClassForIndex(classId);
				
				// Parse state as string
				TowerState towerState = GetTowerStateForString(itemHash["State"].ToString());
				
				// Unrecognised state names arrive here as TowerState.Null.
				TowerClassState classState = new TowerClassState(towerClass, towerState);
				
				m_Towers.Add(classState);
			}
			else
			{
				Debug.LogWarning("TowerAvailability.ParseTowerData() "
						+ "Error parsing list item: " + index);
			}
		}
	}
	
	private void EncodeTowerData(out Hashtable towerdata)
	{
		// The output stays null when the list is null or empty.
		towerdata = null;
		
		if (m_Towers != null
			&& m_Towers.Count > 0)
		{
			ArrayList towerDataList = new ArrayList();
			for (int index = 0; index < m_Towers.Count; index ++)
			{
				// Class
				int towerClass = (int)m_Towers[index]
					.Type;
				string towerClassKey = "ClassId";
				
				// state
				string towerStateValue = m_Towers[index]
					.State.ToString();
				string towerStateKey = "State";
			
				Hashtable tower = new Hashtable();
				tower[towerClassKey] = towerClass;
				tower[towerStateKey] = towerStateValue;
				
				// Append to list
				towerDataList.Add(tower);
			}
			
			towerdata = new Hashtable();
			towerdata["Towers"] = towerDataList;
		}
	}
	
	private TowerState GetTowerStateForString(string name)
	{
		// IsDefined compares names case-sensitively, so a name such as "sold" yields Null even
		// though Parse ignores case.
		if (System.Enum.IsDefined(typeof(TowerState), name))
		{
			TowerState state = (TowerState)System.Enum.Parse(typeof(TowerState), name, true);
			return state;
		}
		
		return TowerState.Null;
	}
	
	private void PrintDataList(List<TowerClassState> towers)
	{
		for (int index = 0; index < towers.Count; index ++)
		{
			TowerClassState item = towers[index];
			
			Debug.Log("Item(" + index + ") class: " + item.Type.ToString()
				+ ", state: " + item.State.ToString());
		}
	}
	
	/* Public methods */
	public TowerState GetTowerState(TowerClass type)
	{
		// Null is returned for a class that is absent, and the first match wins if a class appears
		// twice.
		TowerState state = TowerState.Null;
		
		// Iterate over items
		foreach (TowerClassState item in m_Towers)
		{
			// locate matching class type
			if (type == item.Type)
			{
				state = item.State;
				break;
			}
		}
		
		return state;
	}
	
	/// <summary>
	/// A class that is not in the list changes nothing and does not mark the data dirty.
	/// </summary>
	public void SetTowerState(TowerClass type, TowerState state)
	{
		// Iterate over items
		foreach (TowerClassState item in m_Towers)
		{
			// locate matching class type
			if (type == item.Type)
			{
				item.State = state;
				m_IsDirty = true;
				break;
			}
		}
	}
	
	public List<TowerClassState> GetTowerClassStates()
	{
		// Returns the live list, so changes a caller makes through it do not set the dirty flag.
		return m_Towers;
	}
	
	public void LoadTowerData()
	{
		string towerDefn;
		
		// If the saved file cannot be read, the bundled asset is used instead.
		if (!FileUtility
			.GetSingleton()
			.ReadTextFile(FileName, out towerDefn, true))
		{
			// Load from Resources directory
			TextAsset towerAsset = Resources.Load(FileName, typeof(TextAsset)) as TextAsset;
			System.IO.StringReader fileReader = new System.IO.StringReader(towerAsset.text);
			
			towerDefn = fileReader.ReadToEnd();
			
			Debug.Log("TowerAvailability.LoadTowerData() Loaded new file: " + FileName + " from Resources.");
		}
		
		// Parse JSON string & decode to Hashtable
		object towerDataHash;
		// If decoding fails, m_Towers keeps its previous value, which is null on the first load.
		if (JsonParser.GetSingleton()
				.JsonDecode(towerDefn, out towerDataHash))
		{
			// Decoded hash
			Hashtable towerData = towerDataHash as Hashtable;
			if (towerData != null)
			{
				DecodeTowerData(towerData);
			}
			else
			{
				Debug.LogError("TowerAvailability.LoadTowerData() "
					+ "JSON object cannot be null.");
			}
		}
		else
		{
			Debug.LogError("TowerAvailability.LoadTowerData() "
				+ "Error decoding JSON string.");
		}
	}
	
	public void SaveTowerData()
	{
		// Nothing is encoded or written when no state has changed.
		if (m_IsDirty)
		{
			// Encode data to Hashtable
			Hashtable towerdata;
			EncodeTowerData(out towerdata);
			
			// Encode to JSON string
			string towerdefn;
			if (JsonParser.GetSingleton()
				.JsonEncode(towerdata, out towerdefn))
			{
				// Always save new to 'Application.persistentDataPath/'
				FileUtility.GetSingleton()
					.WriteTextFile(FileName, towerdefn, true);
			}
			else
			{
				Debug.LogError("TowerAvailability.SaveTowerData() "
					+ "Error encoding JSON object.");
			}
		}
	}
	
	/// <summary>
	/// Returns true when every tower of the fire class in the list has been bought (Sold).
	/// </summary>
	public bool IsAllWeaponsBoughtForFireClass(FireClass fireClass)
	{
		// Returns true when the list holds no tower of this fire class.
		foreach (TowerClassState tower in m_Towers)
		{
			FireClass firetype = TowerProperties.GetSingleton()
				.GetFireClass(tower.Type);
			if (firetype == fireClass && tower.State != TowerState.Sold)
				return false;
		}
		
		return true;
	}
}
