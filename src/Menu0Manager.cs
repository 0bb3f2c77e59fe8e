/*
 * Drives the main menu: it caches child widgets of its panels in Awake, fills the quick-play map
 * list in Start, and answers button events by dismissing and bringing in panels. Starting a game
 * goes through the loading panel: a handler registers a transition-end delegate on its
 * BringInForward transition, brings it in, and the delegate loads the map, scene or saved game.
 * When saved data is flagged available, campaign and quick play first show a warning panel whose
 * Yes and No buttons run actions stored in two delegate fields. A static instance set in Awake
 * lets other code reach it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu0Manager : MonoBehaviour
{
	// public
	public UIPanel PanelPlayMode;
	public UIPanel PanelSettings;
	public UIPanel PanelMapSelect;
	public UIPanel PanelLoading;
	public UIPanel PanelAlmanac;
	public UIPanel PanelAlmanacAlien;
	public UIPanel PanelAlmanacTowers;
	public UIPanel PanelWarning;
	public UIPanel PanelMoreGames;
	public UIPanel PanelArmory;

	public Armory TowerArmory;
	public LoadMoreGames MoreGamesLoader;
	public GameObject LItemMapselect;
	public GameObject ButtonBuyGame;
	
	// local
	private static Menu0Manager m_Instance;
	private UIScrollList m_ListMapSelect;
	private UIButton m_ButtonPlay;
	private UIButton m_ButtonQuickPlay;
	/// <summary>
	/// Id of the map picked in the quick-play list; Start sets it to -1 until an item is chosen.
	/// </summary>
	private int m_SelectedMapId;
	private UIButton m_BtnLoadSaved;
	private PackedSprite m_IcoAudio;
	private SpriteText m_TxtMapselect;
	private bool m_IsAudioOn;
	private TowerAlmanac m_TowerAlmanac;
	private EnemyAlmanac m_AlienAlmanac;
	/// <summary>
	/// Set only by EnableLoadSavedBtn and DisableLoadSavedBtn; when true, starting campaign or
	/// quick play asks for confirmation first.
	/// </summary>
	private bool m_IsSavedDataAvailable;
	
	/// <summary>
	/// Actions run by the warning panel's Yes and No buttons; they are set just before the panel is
	/// brought in.
	/// </summary>
	private WarningButtonDelegate WarningYesAction;
	private WarningButtonDelegate WarningNoAction;
	

	public static Menu0Manager GetSingleton()
	{
		return m_Instance;
	}
	
	/// <summary>
	/// Runs before any Start in the scene, so the singleton and the cached widgets exist before
	/// other objects' Start methods look for them.
	/// </summary>
	private void Awake()
	{
		m_Instance = this;

		GameObject listMapSelectObject = PanelMapSelect.transform.FindChild("ListMapSelect").gameObject;
		/* UIScrollList component */
		if (listMapSelectObject != null)
		{
			m_ListMapSelect = listMapSelectObject.GetComponent<UIScrollList>();
		}

		GameObject btnPlayObject = PanelMapSelect.transform.FindChild("BtnPlay").gameObject;
		/* UIButton component */
		if (btnPlayObject != null)
		{
			m_ButtonPlay = btnPlayObject.GetComponent<UIButton>();
		}
		
		GameObject textMapdataObject = PanelMapSelect.transform.FindChild("TextMapdata").gameObject;
		/* SpriteText component */
		if (textMapdataObject != null)
		{
			m_TxtMapselect = textMapdataObject.GetComponent<SpriteText>();
			m_TxtMapselect.Text = string.Empty;
		}
		
		GameObject icoAudioObject = PanelSettings.transform.FindChild("IcoAudio").gameObject;
		/* PackedSprite component */
		if (icoAudioObject != null)
		{
			m_IcoAudio = icoAudioObject.GetComponent<PackedSprite>();
		}
		
		GameObject btnLoadSavedObject = PanelPlayMode.transform.FindChild("BtnLoadSaved").gameObject;
		/* UIButton component */
		if (btnLoadSavedObject != null)
		{
			m_BtnLoadSaved = btnLoadSavedObject.GetComponent(typeof(UIButton)) as UIButton;
		}
		
		GameObject btnQuickplayObject = PanelPlayMode.transform.FindChild("BtnQuickplay").gameObject;
		/* UIButton component */
		m_ButtonQuickPlay = btnQuickplayObject.GetComponent(typeof(UIButton)) as UIButton;

		GameObject alienAlmanacObject = PanelAlmanacAlien.transform.FindChild("Almanac").gameObject;
		/* Almanac component */
		m_AlienAlmanac = alienAlmanacObject.GetComponent<EnemyAlmanac>();

		GameObject towerAlmanacObject = PanelAlmanacTowers.transform.FindChild("Almanac").gameObject;
		/* Almanac component */
		m_TowerAlmanac = towerAlmanacObject.GetComponent<TowerAlmanac>();
	}


	private void Start()
	{
		// The game manager is initialized before level progress is read below.
		GameManager.GetSingleton().Initialize();
		
		m_IsAudioOn = true;
		// With -1 the Play button stays disabled until a map item is picked, as long as -1 lies
		// outside the playable range.
		m_SelectedMapId = -1;
		
		/* MapSelect panel stuff */
		LoadAvailableMaps();
		
		MapLoader.GetSingleton().ClearMapData();
		
		// Quick play can only be chosen when level progress reports it available.
		if (LevelProgress.GetSingleton().IsQuickplayAvailable == true)
		{
			m_ButtonQuickPlay.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		else
		{
			m_ButtonQuickPlay.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		// Hands the armory UpdateTowerAlmanac, which refreshes the tower almanac's list.
		TowerArmory.SetTowerAlmanacUpdateDelegate(UpdateTowerAlmanac);
		
		PanelPlayMode.BringIn();
	}
	

	/// <summary>
	/// Adds one list item per map id from the quick-play start id up to MapCount - 1, storing the
	/// id in Data for OnSelectMapItem. Ids up to the quick-play end id get icon frame id - 2, or
	/// frame 4 for ids 2 and below; later ids all show frame 0. For example, start 3, end 6 and
	/// MapCount 9 give ids 3 to 8 with frames 1, 2, 3, 4, 0, 0.
	/// </summary>
	private void LoadAvailableMaps()
	{
		int mapIdEnd = LevelMapInfo.GetSingleton().MapCount;
		int playableIdStart = LevelProgress.GetSingleton().QuickplayMapIdStart;
		int playableIdEnd = LevelProgress.GetSingleton().QuickplayMapIdEnd;
		for (int id = playableIdStart; id < mapIdEnd; ++id)
		{
			UIListItem newItem = (UIListItem) m_ListMapSelect.CreateItem(LItemMapselect);
			newItem.Data = id;
			if (id <= playableIdEnd) 
			{
				int iconIndex;
				if (id > 2)
				{
					iconIndex = id - 2;
				}
				else
				{
					/* Placeholder */
					iconIndex = 4;
				}
				SetItemMapselectIcon(newItem, iconIndex, false);
			}
			else
			{
				SetItemMapselectIcon(newItem, 0, false);
			}
		}
	}
	
	/// <summary>
	/// Sets the item's MapIcon child to the given frame of its first animation, and disables the
	/// item only when disabled is true.
	/// </summary>
	private void SetItemMapselectIcon(UIListItem item, int index, bool disabled)
	{
		GameObject mapIconObject = item.gameObject.transform.FindChild("MapIcon").gameObject;
		if (mapIconObject)
		{
			PackedSprite map = mapIconObject.GetComponent<PackedSprite>();
			map.SetUVs(map.animations[0].GetFrame(index).uvs);
		}
		if (disabled)
		{
			item.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
	}
	
	/// <summary>
	/// Frame 0 of the audio icon's first animation is the on picture and frame 1 the off picture.
	/// </summary>
	private void SetAudioIconOn()
	{
		m_IcoAudio.SetUVs(m_IcoAudio.animations[0].GetFrame(0).uvs);
	}
	
	private void SetAudioIconOff()
	{
		m_IcoAudio.SetUVs(m_IcoAudio.animations[0].GetFrame(1).uvs);
	}
	
	/// <summary>
	/// Inclusive at both ends, so the quick-play end id itself counts as playable.
	/// </summary>
	private bool IsPlayableMap(int mapId)
	{
		int playableIdStart = LevelProgress.GetSingleton().QuickplayMapIdStart;
		int playableIdEnd = LevelProgress.GetSingleton().QuickplayMapIdEnd;
		if (mapId >= playableIdStart && mapId <= playableIdEnd)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Loads the next campaign map and records its id, then chooses what happens once the loading
	/// panel appears: maps with customizable towers open the customize menu, others take the map's
	/// fixed towers and load the game scene directly.
	/// </summary>
	private void LoadCampaignMap()
	{
		int campaignNextMapId = LevelProgress.GetSingleton().NextCampaignMap;
		string nextMap = LevelMapInfo.GetSingleton().GetMapForMapId(campaignNextMapId);
		GameManager.GetSingleton().LoadMapForLevel(nextMap, true);
		// OnLoadingPanelBroughtInCampaignSkip reads CurrentMapId to pick the scene, so the id must
		// be set before the panel's transition ends.
		GameManager.GetSingleton().SetCurrentMapId(campaignNextMapId);
		
		if (MapLoader.GetSingleton().IsCustomizableTowers)
		{
			// Delegates are added to the shared BringInForward transition each time this runs; whichever
			// one is registered decides what happens once the loading panel has fully appeared.
			PanelLoading.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(OnLoadingPanelBroughtInCampaignNext);
		}
		else
		{
			List<TowerClass> towerTypes = MapLoader.GetSingleton().GetTowersPreFixed();
			foreach (TowerClass towerType in towerTypes)
			{
				GameManager.GetSingleton().AddSelectedTower(towerType);
			}
			
			// Menu music fades only on this path; the customize path leaves it playing.
			AudioManager.GetSingleton().FadeOutMenuMusic();
			PanelLoading.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(OnLoadingPanelBroughtInCampaignSkip);
		}

		// Brought in last, after its end delegate is registered.
		PanelLoading.BringIn();
	}
	
	private void ProceedToCampaign()
	{
		LoadCampaignMap();
	}
	
	/// <summary>
	/// The selected map id is read later, when the loading panel's transition ends and
	/// OnLoadingPanelBroughtInQuickPlay runs.
	/// </summary>
	private void ProceedToQuickplay()
	{
		PanelLoading.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(OnLoadingPanelBroughtInQuickPlay);
		PanelLoading.BringIn();
		
		AnalyticsData.GetSingleton().LogQuickPlay(m_SelectedMapId);
	}
	
	private void BringInBackPanelPlayMode()
	{
		PanelPlayMode.GetTransition(UIPanelManager.SHOW_MODE.BringInBack).Start();
	}
	
	private void BringInBackPanelMapSelect()
	{
		PanelMapSelect.GetTransition(UIPanelManager.SHOW_MODE.BringInBack).Start();
	}
	
	public void OnSelectCampaignBtn()
	{
		// Dismissed first so that choosing No can bring the play-mode panel back with
		// BringInBack.
		PanelPlayMode.Dismiss();
		
		// With saved data, Yes starts the campaign and then clears game data, while No brings the
		// play-mode panel back.
		if (m_IsSavedDataAvailable)
		{
			WarningYesAction = ProceedToCampaign;
			WarningNoAction = BringInBackPanelPlayMode;
			PanelWarning.BringIn();
		}
		else
		{
			ProceedToCampaign();
		}
	}
	
	public void OnSelectQuickplayBtn()
	{
		PanelPlayMode.Dismiss();
		PanelMapSelect.BringIn();

		// Play stays disabled while the remembered id is outside the playable range; only
		// OnSelectMapItem enables it again.
		if (IsPlayableMap(m_SelectedMapId) == false)
		{
			m_ButtonPlay.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		AnalyticsData.GetSingleton().LogPageVisit("Quick Play");
	}
	
	public void OnSelectInfoBtn()
	{
		/* Empty */
	}
	
	public void OnSelectMoreGamesBtn()
	{
		// The game list is loaded only after the panel has fully appeared, through
		// OnMoreGamesPanelBroughtIn.
		PanelMoreGames.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(OnMoreGamesPanelBroughtIn);
		
		PanelPlayMode.Dismiss();
		PanelMoreGames.BringIn();
		
		AnalyticsData.GetSingleton().LogPageVisit("More Games");
	}
	
	public void OnSelectMoreGamesBackBtn()
	{
		// Clearing the list here means each visit loads it again when the panel comes in.
		MoreGamesLoader.ClearList();
		PanelMoreGames.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).Start();
		PanelPlayMode.GetTransition(UIPanelManager.SHOW_MODE.BringInBack).Start();
	}
	
	public void OnSelectExitBtn()
	{
		Application.Quit();
	}
	
	public void OnSelectQuickPlayBackBtn()
	{
		PanelMapSelect.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).Start();
		PanelPlayMode.GetTransition(UIPanelManager.SHOW_MODE.BringInBack).Start();
	}
	
	public void OnSelectPlayBtn()
	{
		PanelMapSelect.Dismiss();
		
		// Same confirmation flow as the campaign button, but No returns to the map-select panel.
		if (m_IsSavedDataAvailable)
		{
			WarningYesAction = ProceedToQuickplay;
			WarningNoAction = BringInBackPanelMapSelect;
			PanelWarning.BringIn();
		}
		else
		{
			ProceedToQuickplay();
		}
	}
	
	public void OnSelectLoadSavedBtn()
	{
		PanelLoading.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(OnLoadingPanelBroughtInResume);
		PanelPlayMode.Dismiss();
		PanelLoading.BringIn();
	}
	
	/// <summary>
	/// Runs the stored action first and only then clears game data; the loading panel's callbacks
	/// fire later, once its transition ends.
	/// </summary>
	public void OnSelectWarningYesBtn()
	{
		PanelWarning.Dismiss();
		WarningYesAction();
		GameManager.GetSingleton().ClearGameData();
	}
	
	public void OnSelectWarningNoBtn()
	{
		PanelWarning.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).Start();
		// The stored No action brings back whichever panel the choice came from.
		WarningNoAction();
	}
	
	/// <summary>
	/// Remembers the chosen map id and updates the label, Play and buy buttons. The level number is
	/// id - 2 out of MapCount - 3; with MapCount 20, id 5 reads Level 3 of 17. Outside the playable
	/// range the label is cleared, Play is disabled and the buy button is shown.
	/// </summary>
	public void OnSelectMapItem()
	{
		m_SelectedMapId = (int) m_ListMapSelect.SelectedItem.Data;
		if (IsPlayableMap(m_SelectedMapId) == true)
		{
			int mapCount = LevelMapInfo.GetSingleton().MapCount - 3;
			int mapNumber = m_SelectedMapId - 2;
			m_TxtMapselect.Text = "Level " + mapNumber + " of " + mapCount;
			m_ButtonPlay.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			ButtonBuyGame.SetActiveRecursively(false);
		}
		else
		{
			m_TxtMapselect.Text = string.Empty;
			m_ButtonPlay.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			ButtonBuyGame.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Flips the flag Start set to true and brings both the icon and the global audio in line with
	/// it.
	/// </summary>
	public void OnSelectAudioBtn()
	{
		m_IsAudioOn = !m_IsAudioOn;
		if (m_IsAudioOn)
		{
			SetAudioIconOn();
			AudioManager.GetSingleton().SetGlobalAudioOn();
		}
		else
		{
			SetAudioIconOff();
			AudioManager.GetSingleton().SetGlobalAudioOff();
		}
	}
	
	public void OnSelectAlmanacBtn()
	{
		/* Empty */
	}
	
	public void OnSelectArmoryBtn()
	{
		// The first armory item is selected before the panel comes in; the armory's own callback
		// runs once the transition ends.
		TowerArmory.SelectFirstItem();
		PanelArmory.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(TowerArmory.OnArmoryPanelBroughtIn);
		PanelAlmanac.Dismiss();
		PanelArmory.BringIn();
		
		AnalyticsData.GetSingleton().LogPageVisit("Armory from Main");
	}
	
	public void OnSelectAlienAlmanac()
	{
		// The alien almanac always opens at enemy class 0.
		m_AlienAlmanac.SetEnemyClass(0);
		PanelAlmanacAlien.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(m_AlienAlmanac.OnAlmanacPanelBroughtIn);
		PanelAlmanac.Dismiss();
		PanelAlmanacAlien.BringIn();
		
		AnalyticsData.GetSingleton().LogPageVisit("Alien Almanac from Main");
	}
	
	public void OnSelectTowerAlmanac()
	{
		m_TowerAlmanac.SelectFirstItem();
		PanelAlmanacTowers.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(m_TowerAlmanac.OnAlmanacPanelBroughtIn);
		PanelAlmanac.Dismiss();
		PanelAlmanacTowers.BringIn();
		
		AnalyticsData.GetSingleton().LogPageVisit("Tower Almanac from Main");
	}
	
	public void OnSelectAlienAlmanacBack()
	{
		PanelAlmanacAlien.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).Start();
		PanelAlmanac.GetTransition(UIPanelManager.SHOW_MODE.BringInBack).Start();
	}
	
	public void OnSelectTowerAlmanacBack()
	{
		PanelAlmanacTowers.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).Start();
		PanelAlmanac.GetTransition(UIPanelManager.SHOW_MODE.BringInBack).Start();
	}
	
	/// <summary>
	/// Button state and flag change together; the flag decides whether campaign and quick play show
	/// the warning.
	/// </summary>
	public void DisableLoadSavedBtn()
	{
		m_BtnLoadSaved.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_IsSavedDataAvailable = false;

	}
	
	public void EnableLoadSavedBtn()
	{
		m_BtnLoadSaved.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		m_IsSavedDataAvailable = true;
	}
	
	public void UpdateTowerAlmanac()
	{
		m_TowerAlmanac.UpdateAvailableTowers();
	}
	
	public void OnSelectAchievementsBtn()
	{
		Achievements.GetSingleton().OpenDashboard();
	}
	
	public void OnLoadingPanelBroughtInQuickPlay(EZTransition ezTransition)
	{		
		// Runs once the loading panel has fully appeared, loading the map and scene for the id
		// chosen in the list.
		GameManager.GetSingleton().LoadMapAndSceneForId(m_SelectedMapId, false);
	}
	
	public void OnLoadingPanelBroughtInResume(EZTransition ezTransition)
	{
		GameManager.GetSingleton().LoadGameData();
		AudioManager.GetSingleton().FadeOutMenuMusic();
	}
	
	public void OnLoadingPanelBroughtInCampaignSkip(EZTransition ezTransition)
	{
		// Loads the scene for the map id that LoadCampaignMap stored.
		int mapId = GameManager.GetSingleton().CurrentMapId;
		string nextScene = LevelMapInfo.GetSingleton().GetSceneForMapId(mapId);
		Application.LoadLevel(nextScene);
	}

	public void OnLoadingPanelBroughtInCampaignNext(EZTransition ezTransition)
	{
		// Opens the tower customize menu for maps that let the player pick towers.
		GameManager.GetSingleton().LoadCustomizeMenu();
	}

	public void OnMoreGamesPanelBroughtIn(EZTransition ezTransition)
	{
		MoreGamesLoader.LoadGameList();
	}
	
	/// <summary>
	/// Signature of the warning actions: no arguments and no result.
	/// </summary>
	private delegate void WarningButtonDelegate();
}
