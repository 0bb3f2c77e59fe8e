/*
 * A persistent singleton that holds the setup shared across scenes: the map file and id, the
 * campaign flag, and the ordered list of chosen tower classes, whose index is the tower button id.
 * LoadMapAndSceneForId starts a level: it clears the towers and loads the map through MapLoader.
 * It then either opens the customize scene, or takes the map's fixed towers and loads the level
 * scene. After that, InitializeGameControllersNew or InitializeGameControllersSaved initializes
 * the controller singletons in a fixed order. Save and load use SaveGameMaster with a fixed
 * profile, slot and name, and analytics sessions follow pause and quit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	#region static variables
	private static bool m_IsCreated = false;
	#endregion

	#region private variables
	/// <summary>
	/// The list index is the button id, and the two lookup methods below map in both directions.
	/// </summary>
	private List<TowerClass> m_TowerButtonList = new List<TowerClass>();
	private int m_CurrentMapId = 0;
	private int m_MapIdToLoad = 0;
	#endregion

	#region public variables
	public string MapFile;
	public bool IsCampaignPlay = false;	
	public string[] TowerButtonNames;
	public readonly string SaveProfile = "defaultProfile";
	public readonly int SaveSlot = 1;
	public readonly string SaveName = "defaultName";
	#endregion

	#region singleton methods
	private static GameManager m_Instance = null;
	public static GameManager GetSingleton()
	{
		if(m_Instance == null) 
		{
			Debug.LogError("GameManager.GetSingleton() : Cannot get valid instance before initialization is done in Awake() method.");
		}
		return m_Instance;
	}
	#endregion

	#region properties

	public List<TowerClass> SelectedTowers
	{
		get { return m_TowerButtonList; }
	}

	public bool SaveManagerExists
	{
		get { return SaveGameManager.Exists(); }
	}

	public int CurrentMapId
	{
		get { return m_CurrentMapId; }
	}

	public int MapIdToLoad
	{
		get { return m_MapIdToLoad; }
	}

	#endregion

	#region monobehaviour methods

	// Awake function is called once when the object is instantiated
	void Awake()
	{
		// Duplicates return before the profile and analytics steps, so those run only once per app
		// run.
		if(m_IsCreated == false) 
		{
			m_Instance = this;
			DontDestroyOnLoad(this);
			m_IsCreated = true;
		}
		else 
		{	
			Destroy(gameObject);
			return;
		}

		// Creates a profile if it does not exist
		if(SaveGameManager.Exists()) {
			// DoesSaveProfileExist also returns false when no save manager exists.
			if(!DoesSaveProfileExist(SaveProfile))
				SaveGameMaster.CreateProfile(SaveProfile);
		}
	
		// Let's track how many sessions the game is played
		AnalyticsData.GetSingleton().StartSession();
	}

	void OnDestroy()
	{
		// This also runs when a duplicate destroys itself in Awake, so that clears the map data
		// too.
		MapLoader.GetSingleton().ClearMapData();
	}

	void OnApplicationPause(bool pause) 
	{
		// Each resume starts a new session, so a pause splits one play into two sessions.
		if(pause) {
			AnalyticsData.GetSingleton().EndSession();
		}
		else {
			AnalyticsData.GetSingleton().StartSession();
			
		}
	}

	void OnApplicationQuit()
	{
		AnalyticsData.GetSingleton().EndSession();
	}
	#endregion

	#region private methods
	
	private bool DoesSaveProfileExist(string profile)
	{
		bool ret = false;

		if (SaveManagerExists) 
		{
			string[] profilesArray = SaveGameMaster.GetProfiles();
			if(profilesArray != null)
			{
				for(int i = 0; i < profilesArray.Length; i++)
				{
					// This is an exact, case-sensitive string match.
					if(profile == profilesArray[i]) {
						ret = true;
						break;
					}
				}
			}
		}
		return ret;
	}
	
	// Loads the game map from the source file from its text format
	private void LoadMap(string file_name)
	{
		// MapFile is stored before validation, so an empty name or a failed load still replaces
		// it.
		MapFile = file_name;
		if(file_name.Equals(string.Empty)) 
		{
			Debug.LogError("GameManager.LoadMap(): Map file name cannot be empty.");
			return;
		}
		// Failures are only logged, and callers get no result.
		if(MapLoader.GetSingleton().LoadMapData(file_name) == false)
		{
			Debug.LogError("GameManager.LoadMap(): Failed to load map data.");
			return;
		}
		Debug.Log("GameManager.LoadMap(): Map data loaded for file '" + file_name + "'.");
	}
	#endregion

	#region public methods

	public void Initialize()
	{
		// Depends on the Menu0Manager, AudioManager and Achievements singletons already existing.
		SaveGameMaster.SetActiveProfile(SaveProfile);

		// Enable or disable the 'Load Game' button on the Main Menu
		if( SaveGameMaster.SaveGameExists(SaveProfile, SaveSlot) ) {
			Menu0Manager.GetSingleton().EnableLoadSavedBtn();
		}
		else {
			Menu0Manager.GetSingleton().DisableLoadSavedBtn();
		}
		
		// Fades in the menu background music
		AudioManager.GetSingleton().FadeInMenuMusic();

		// Initialize Achievement
		Achievements.GetSingleton().Initialize();
	}

	// Called by Menu2Manager.OnPlay() method
	public void LoadMapForLevel(string mapfile, bool isCampaignPlay)
	{
		LoadMap(mapfile);
		IsCampaignPlay = isCampaignPlay;
	}
	
	// Called by custom map scene to load customize menu
	public void LoadCustomizeMenu()
	{
		// Loads the scene at build index 1.
		Application.LoadLevel(1);
	}
	
	public void InitializeGameControllersNew()
	{
		CameraControl.GetSingleton().InitializeNew();
		EarthControl.GetSingleton().InitializeNew();
		EnemyControl.GetSingleton().InitializeNew();
		ResourceControl.GetSingleton().InitializeNew();
		GuiControl.GetSingleton().InitializeNew();
		InputControl.GetSingleton().InitializeNew();
		
	}
	
	/// <summary>
	/// Reloads the map from MapFile, which must already hold the saved game's value. Every
	/// InitializeSaved runs before any PostInitializeSaved, so post steps can rely on all six
	/// controllers being initialized.
	/// </summary>
	public void InitializeGameControllersSaved()
	{
		// Load map
		LoadMap(MapFile);

		// Load towers and assets after map
		LoadTowerButtonNames();
		
		// Initialize game controllers first
		CameraControl.GetSingleton().InitializeSaved();
		EarthControl.GetSingleton().InitializeSaved();
		EnemyControl.GetSingleton().InitializeSaved();
		ResourceControl.GetSingleton().InitializeSaved();
		GuiControl.GetSingleton().InitializeSaved();
		InputControl.GetSingleton().InitializeSaved();

		// Post initialize the controllers
		CameraControl.GetSingleton().PostInitializeSaved();
		EarthControl.GetSingleton().PostInitializeSaved();
		EnemyControl.GetSingleton().PostInitializeSaved();
		ResourceControl.GetSingleton().PostInitializeSaved();
		GuiControl.GetSingleton().PostInitializeSaved();
		InputControl.GetSingleton().PostInitializeSaved();
	}
	
	public void AddSelectedTower(TowerClass type)
	{
		// Duplicates are allowed and get separate button ids.
		m_TowerButtonList.Add(type);
	}
	
	public void ClearSelectedTowers()
	{
		m_TowerButtonList.Clear();
	}
	
	public TowerClass GetTowerClassForButtonId(int id)
	{
		TowerClass type = TowerClass.Null;
		// An out-of-range id gives TowerClass.Null; for example, id 3 with three towers.
		if(id >= 0 && id < m_TowerButtonList.Count) 
		{
			type = m_TowerButtonList[id];
		}
		
		return type;
	}

	public int GetButtonIdForTowerClass(TowerClass type)
	{
		int ret = -1;

		// The loop has no break, so with duplicates the last index wins; for example, [A,B,A]
		// gives 2 for A. A class not in the list gives -1.
		for(int i = 0; i < m_TowerButtonList.Count; i++) 
		{
			if(m_TowerButtonList[i] == type) {
				ret = i;
			}
		}

		return ret;
	}
	
	public void SetTowerButtonNames()
	{
		int count = m_TowerButtonList.Count;
		// Replaces the array with a new one sized to the list, in the same order.
		TowerButtonNames = new string[count];

		for(int i = 0; i < count; i++) 
		{
			TowerButtonNames[i] = m_TowerButtonList[i].ToString();
		}
	}

	public void LoadTowerButtonNames()
	{
		int count = TowerButtonNames.Length;
		
		// Names are parsed only into an empty list, so an existing selection is kept. Enum.Parse
		// is case-sensitive and throws on a name that is not a TowerClass member.
		if(m_TowerButtonList.Count == 0) 
		{
			for(int i = 0; i < count; i++)
			{
				string str = TowerButtonNames[i];
				TowerClass type =  (TowerClass)System.Enum.Parse(typeof(TowerClass), str);
				m_TowerButtonList.Add(type);
			}
		}
	}

	//
	// Saving and loading methods. Here we kept a very basic
	// implementation of save and load.
	//
	public bool SaveGameData()
	{
		// Prevent saving empty game
		if(MapFile == string.Empty) {
			return false;
		}
		// A game with no towers chosen is never saved.
		if(m_TowerButtonList.Count == 0) {
			return false;
		}

		bool ret = false;
		try {
			// Any exception is logged and turned into a false return.
			SaveGameMaster.instance.Save(SaveProfile, SaveSlot, SaveName);
			ret = true;
		}
		catch(Exception ex) {
			Debug.LogError("GameManager.SaveGameData() " + ex.Message);
			ret = false;
		}

		return ret;
	}
	
	public void ClearGameData()
	{
		SaveGameMaster.ClearSaveGame(SaveProfile, SaveSlot);
	}
	
	public void LoadGameData()
	{
		// Unlike saving, this catches no exceptions.
		SaveGameMaster.instance.Load(SaveProfile, SaveSlot);
	}

	public void SetCurrentMapId(int mapId)
	{
		m_CurrentMapId = mapId;
	}

	// Requests map loading to GameManager
	public void LoadMapAndSceneForId(int mapId, bool isCampaignPlay)
	{
		// Clear selected tower button names first
		ClearSelectedTowers();
		
		string targetMap = LevelMapInfo.GetSingleton().GetMapForMapId(mapId);
		LoadMapForLevel(targetMap, isCampaignPlay);
		SetCurrentMapId(mapId);

		// Read after LoadMapForLevel, so it reflects the map just requested. The customize path
		// leaves the tower list empty and the menu music playing.
		if(MapLoader.GetSingleton().IsCustomizableTowers) 
		{
			GetSingleton().LoadCustomizeMenu();
		} 
		else 
		{
			List<TowerClass> prefixTowerList = MapLoader.GetSingleton().GetTowersPreFixed();
			foreach(TowerClass tower in prefixTowerList) 
			{
				AddSelectedTower(tower);
			}

			// The fade starts before the scene change and keeps running, because AudioManager
			// survives scene loads.
			AudioManager.GetSingleton().FadeOutMenuMusic();
			string targetScene = LevelMapInfo.GetSingleton().GetSceneForMapId(mapId);
			Application.LoadLevel(targetScene);
		}
	}

	public void SetMapIdToLoad(int mapId)
	{
		// Only stored here for later reading through MapIdToLoad.
		m_MapIdToLoad = mapId;
	}

	#endregion
}
