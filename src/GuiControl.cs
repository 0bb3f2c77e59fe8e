/*
 * Runs the in-level HUD: it builds one tower button per selected tower, lays out wave markers
 * along a progress bar, shows resource and collectable counts, drives the fast-forward button and
 * swaps the options, pause, won and lost panels through SubPanelManager. Awake registers the
 * singleton, and InitializeNew must then run once ResourceControl is initialized and MapLoader has
 * a map. Placing a tower runs through NotifyButtonSelected, SetPlaceHolder, MovePlaceHolder and
 * AddTowerOnMap, which pass the selected button index to EarthControl as the tower id. For saving,
 * PrepareToSave copies private state into the public fields, and InitializeSaved followed by
 * PostInitializeSaved restores it. OnGameWon and OnGameLost reset time, record progress and
 * achievements, pause the level and bring in the end panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// InitializeNew looks up children named StaticControls and Fps under this object, and under
/// StaticControls the UI_Towerbuttons, UI_DynamicText and UI_EnemyWaves groups, so the scene
/// hierarchy must keep those names.
/// </summary>
public class GuiControl : MonoBehaviour, IGameControl {
	public GameObject HudTowerButton;
	public GameObject UnlockTowerIcon; // for game won panel
	
	public UIPanelManager	SubPanelManager;
	
	// tower options panels are shared between theri buttons
	public WeaponOptions	WeaponOptions;
	public GeneratorOptions	GeneratorOptions;
	
	public GameObject WaveProgressCursor; // timings indicator
	public Camera GuiCamera;
	
	public UIPanel PanelGameWon;
	public UIPanel PanelGameLost;
	
	// sub-screens
	public GameObject LoadingWindow;

	public UIButton PauseButton;

	// States to maintain

	// e.g. time-progress bar, icon recharging states
	public float EnemyWavesProgress; // 0 - 1.0f
	/// <summary>
	/// Saved copy of m_FFButtonState: 0 is normal, 1 is activated and 2 is disabled, the same codes
	/// PostInitializeSaved switches on.
	/// </summary>
	public int FFButtonState;
	/// <summary>
	/// One recharge frame per tower button, in the same index order as m_TowerButtons;
	/// PrepareToSave fills it and PostInitializeSaved replays it.
	/// </summary>
	public int[] TowerButtonRecharges;
	public int TowerButtonCount;

	/// <summary>
	/// Seconds of scaled time that UpdateFps averages over before it refreshes the fps label.
	/// </summary>
	private readonly float FpsUpdateInterval = 0.5f;
	/// <summary>
	/// Width of the wave bar in world units; the first marker starts from half this width to the
	/// left of the wave GUI centre.
	/// </summary>
	private readonly float WaveProgressLength = 156.5f;

	/// <summary>
	/// Vertical world-space gap between stacked tower buttons.
	/// </summary>
	private readonly float TowerButtonOffset = 31f;

	/// <summary>
	/// These three names are compared with SubPanelManager.CurrentPanel.name and passed to BringIn,
	/// so they must match the panel object names exactly.
	/// </summary>
	private readonly string PanelGeneratorOptions = "Panel_GeneratorOptions";
	private readonly string PanelWeaponOptions = "Panel_WeaponOptions";
	private readonly string PanelGamePause = "Panel_GamePause";

	void Awake() {
		// Registering here in Awake lets other objects call GetSingleton from their own Start or
		// later.
		m_Instance = this;
	}

	void Start () {
	}
	
	void Update () {
		// Pushes the wave fraction to the bar every frame; m_WaveProgressUI is only assigned by
		// InitializeNew.
		m_WaveProgressUI.Value = m_WaveProgressValue;
	}

	private static GuiControl m_Instance = null;
	public static GuiControl GetSingleton() {
		if (m_Instance == null) {
			// Only logs; the caller still receives null.
			Debug.LogError("GuiControl.GetSingleton() : Cannot get valid instance before initialization is done in Awake() method.");
		}
		return m_Instance;
	}
  
	// Interface Methods

	public void InitializeNew () {
		// Only a log: initialization goes on, and the resource calls further down read
		// ResourceControl anyway.
		if (ResourceControl.GetSingleton().IsIntialized() == false) {
			Debug.LogError("GuiControl.Initialize() : ResourceControl should be initialized before GuiControl.");
		}

		GameObject controlGo = transform.FindChild("StaticControls").gameObject;
		if (controlGo != null) {
			GameObject go = controlGo.transform.FindChild("UI_Towerbuttons").gameObject;
			if (go != null) {
				// The order of SelectedTowers fixes the button indexes, and each index is also the
				// tower id handed to EarthControl when placing.
				List<TowerClass> list = GameManager.GetSingleton().SelectedTowers;
				int count = list.Count;

				// initialize buttons
				m_TowerButtons = new TowerIconHud[count];
				
				GameObject buttonGo;
				TowerIconHud button;
				Vector3 pos = go.transform.position + new Vector3(25f, 16f, 0f);
				Vector3 offset = new Vector3(0f, TowerButtonOffset, 0f);
				// Buttons are built from the last index down while pos climbs by
				// TowerButtonOffset, so index 0 sits on top; with three towers, index 2 is at +16
				// in y, index 1 at +47 and index 0 at +78 above the group origin.
				for (int i = count - 1; i >= 0; i--) {
					buttonGo = Instantiate(HudTowerButton, pos, Quaternion.identity) as GameObject;
					buttonGo.transform.parent = go.transform;
					button = buttonGo.GetComponent<TowerIconHud>();
					button.SetIcon(i, list[i]);

					m_TowerButtons[i] = button;

					pos += offset;
				}
	
				// Because index 0 is topmost and the last index is lowest, these two corners span
				// the whole button column in screen space.
				m_ButtonRegionTL = GuiCamera.WorldToScreenPoint(m_TowerButtons[0].TopLeft);
				m_ButtonRegionBR = GuiCamera.WorldToScreenPoint(m_TowerButtons[count-1].BottomRight);

				// Vector2.zero marks a region as not yet measured; the Calculate*Region methods
				// fill these on first use while an options panel is open.
				m_TowerOptionsRegionTL = Vector2.zero;
				m_TowerOptionsRegionBR = Vector2.zero;
				m_WeaponOptionsUpgradeTL = Vector2.zero;
				m_WeaponOptionsUpgradeBR = Vector2.zero;
				m_GeneratorOptionsUpgradeTL = Vector2.zero;
				m_GeneratorOptionsUpgradeBR = Vector2.zero;
			}

			go = controlGo.transform.FindChild("UI_DynamicText").gameObject;
			if (go != null) {
				GameObject textGo  = go.transform.FindChild("TxtResources").gameObject;
				if (textGo != null) {
					m_TextResources = textGo.GetComponent<SpriteText>();
				}
				textGo = go.transform.FindChild("TxtCollectables").gameObject;
				if (textGo != null) {
					m_TextCollects = textGo.GetComponent<SpriteText>();
				}
			}

			go = controlGo.transform.FindChild("UI_EnemyWaves").gameObject;
			if (go != null) {
				m_EnemyWaveGui = go;
				GameObject uiGo = go.transform.FindChild("ProgressWave").gameObject;
				if (uiGo != null) {
					m_WaveProgressUI = uiGo.GetComponent<UIProgressBar>();
				}
				uiGo = go.transform.FindChild("FastforwardBtn").gameObject;
				if (uiGo != null) {
					m_WaveForwardBtn = uiGo.GetComponent<UIButton>();
				}
				uiGo = go.transform.FindChild("FastforwardAnim").gameObject;
				if (uiGo != null) {
					m_WaveForwardAnim = uiGo.GetComponent<PackedSprite>();
				}
				// The fast-forward animation starts hidden and the button starts in the normal
				// state, which also sets m_FFButtonState to 0.
				WaveFFAnimDisable();
				SetFastforwardBtnNormal();
			}
		}
	
		GameObject fpsGo = transform.FindChild("Fps").gameObject;
		if (fpsGo != null) {
			m_TextFps = fpsGo.GetComponent<SpriteText>();
		}
		// The fps label is hidden at start.
		m_TextFps.gameObject.active = false;

		// Enables or disables each button against the current resources before the first frame.
		EnableDisableTowerButtons();
		SetResourcesText(ResourceControl.GetSingleton().ResourceCount);
		SetCollectablesText(ResourceControl.GetSingleton().CollectablesValue);

		if (MapLoader.GetSingleton().IsMapLoaded) {
			// The entries are summed into a total, and each entry then moves the next marker
			// forward by its share of that total, so they act as gaps between markers.
			List<float> waveTimes = MapLoader.GetSingleton().GetWaveStartTimes();
			m_WaveTotalTime = 0f;
			foreach (float waveTime in waveTimes) {
				m_WaveTotalTime += waveTime;
			}
			Vector3 start = new Vector3(-WaveProgressLength / 2f, 0f, 0f);
			Vector3 wavePos = m_EnemyWaveGui.gameObject.transform.position;
			Vector3 pos = wavePos + start;

			// Lifts each marker 1.34 units and moves it 5 units toward negative z from its spot on
			// the bar.
			Vector3 cursorOffset = new Vector3(0f, 1.34f, -5f);
			for (int i = 0; i < waveTimes.Count; i++) {
				float timing = waveTimes[i];
				// Example: times 10, 20 and 30 give a total of 60, so the markers sit at -52.17, 0
				// and 78.25 relative to the bar centre, and the last marker lands on the right
				// end.
				float progress = timing / m_WaveTotalTime * WaveProgressLength;
				pos += new Vector3(progress, 0f, 0f);
				GameObject go = Instantiate(WaveProgressCursor, pos, Quaternion.identity) as GameObject;
				go.transform.position += cursorOffset;
				go.transform.parent = m_EnemyWaveGui.transform;
			}

			// A new level starts at zero; InitializeSaved overwrites this with the saved fraction.
			m_WaveProgressValue = 0f;
		}
		else {
			Debug.LogWarning("GuiControl.Initialize() MapLoader needs to load map before initializing wave display.");
		}

		// The won panel's children are looked up once here so that OnGameWon can switch them on
		// and off.
		m_PanelWonNextBtn = PanelGameWon.gameObject.transform.FindChild("BtnNextLevel").gameObject;
		m_PanelWonRestartBtn = PanelGameWon.gameObject.transform.FindChild("BtnRestart").gameObject;

		m_PanelWonIconAnchor = PanelGameWon.gameObject.transform.FindChild("IconAnchor").gameObject;
		m_PanelWonLblUnlocked = PanelGameWon.gameObject.transform.FindChild("LblUnlocked").gameObject; 

		m_PanelWonBuyGameBtn = PanelGameWon.gameObject.transform.FindChild("BtnBuyFullGame").gameObject;
		// The buy button stays hidden unless the final campaign level is won.
		m_PanelWonBuyGameBtn.active = false;

		// When the won or lost panel finishes coming in, its handler clears the stored game data,
		// so a finished level leaves no saved game behind.
		PanelGameWon.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(OnPanelWonBroughtIn);
		PanelGameLost.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(OnPanelLostBroughtIn);
		
		// -1 means no tower button is selected.
		m_SelectedTowerButtonId = -1;
		m_SelectedTowerObject = null;

		// Reset the fps averaging window.
		m_FpsAccum = 0.0f;
		m_FrameCount = 0;
		m_TimeLeft = FpsUpdateInterval;

		m_IsInitialized = true;
	}
	
	public void InitializeSaved () {
		// Runs the full new-level setup first, then replaces the zero progress with the loaded
		// EnemyWavesProgress, which must already hold the saved value.
		InitializeNew();
		m_WaveProgressValue = EnemyWavesProgress;
	}
	
	public bool IsIntialized () {
		return m_IsInitialized;
	}

	/// <summary>
	/// Copies live HUD state into the public fields that InitializeSaved and PostInitializeSaved
	/// read back.
	/// </summary>
	public void PrepareToSave() {
		EnemyWavesProgress = m_WaveProgressValue;
		FFButtonState = m_FFButtonState;

		TowerButtonCount = m_TowerButtons.Length;
		TowerButtonRecharges = new int[TowerButtonCount];
		
		for (int i = 0; i < TowerButtonCount; i++) {
			TowerButtonRecharges[i] = m_TowerButtons[i].GetRechargeFrame();
		}
	}
	
	/// <summary>
	/// Must follow InitializeSaved, because it indexes the buttons created there using the saved
	/// TowerButtonCount. A state code other than 0, 1 or 2 leaves the button as InitializeNew set
	/// it.
	/// </summary>
	public void PostInitializeSaved () {
		switch (FFButtonState) {
		case 0: // normal
			SetFastforwardBtnNormal();
			break;
		case 1: // activated
			SetFastforwardBtnActive();
			break;
		case 2: // disabled
			SetFastforwardBtnDisabled();
			break;
		}

		for (int i = 0; i < TowerButtonCount; i++) {
			m_TowerButtons[i].SetRechargeFrame(TowerButtonRecharges[i]);
		}
	}

	// Interface methods

	public bool IsAnyTowerButtonSelected { // recharging buttons are not counted as selected buttons
		// True whenever the stored id is not negative; the id is not checked against the button
		// count here.
		get { 
			if (m_SelectedTowerButtonId < 0) {
				return false;
			} 
			return true;
		}
	}
	
	public bool IsAnyTowerButtonActive { // built buttons
		get {
			// Checks the IsActive flag of each button and returns on the first one found.
			foreach (TowerIconHud button in m_TowerButtons) {
				if (button.IsActive) {
					return true;
				}
			}
			return false;
		}
	}

	// a submenu is opened when options or pause panel is being displayed
	public bool IsMenuOpen {
		get {
			// Any open sub-panel counts, including the pause, won and lost panels, not only the
			// options panels.
			if (SubPanelManager.CurrentPanel == null) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Picking a different button restores the old one and activates the new one; picking the same
	/// id again clears the selection. Example: with 1 selected, id 2 enables button 1, activates
	/// button 2 and stores 2; a second id 2 re-enables button 2 and stores -1. An id outside the
	/// array is still stored, but no button is activated for it.
	/// </summary>
	public void NotifyButtonSelected(int id) {
		if (m_SelectedTowerButtonId != id) { // select new button
			if (m_SelectedTowerButtonId >= 0 && m_SelectedTowerButtonId < m_TowerButtons.Length) {
				// restore previous button state
				m_TowerButtons[m_SelectedTowerButtonId].EnableButton();
			}

			if (id >= 0 && id < m_TowerButtons.Length) {
				m_TowerButtons[id].ActivateButton();
			}
			m_SelectedTowerButtonId = id;
		}
		else { // toggling
			if (m_SelectedTowerButtonId >= 0 && m_SelectedTowerButtonId < m_TowerButtons.Length) {
				// restore previous button state
				m_TowerButtons[m_SelectedTowerButtonId].EnableButton();
			}
			m_SelectedTowerButtonId = -1;
		}

		// Any tower options panel is closed whatever was picked.
		DismissTowerOptionPanel();
	}
	
	/// <summary>
	/// Does nothing for an out-of-range id, which also leaves such an id stored.
	/// </summary>
	public void DeselectSelection() {
		if (m_SelectedTowerButtonId >= 0 && m_SelectedTowerButtonId < m_TowerButtons.Length) {
			// restore previous button state
			m_TowerButtons[m_SelectedTowerButtonId].EnableButton();
			m_SelectedTowerButtonId = -1;
		}
	}
	
	/// <summary>
	/// Returns false when nothing valid is selected, so the caller can treat the touch as something
	/// other than placing a tower.
	/// </summary>
	public bool SetPlaceHolder(Vector3 worldPosition) {
		if (m_SelectedTowerButtonId >= 0 && m_SelectedTowerButtonId < m_TowerButtons.Length) {
			EarthControl.GetSingleton().ShowPlaceHolder(worldPosition, m_SelectedTowerButtonId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Forwards the move without checking the selection.
	/// </summary>
	public void MovePlaceHolder(Vector3 worldPosition) {
		EarthControl.GetSingleton().MovePlaceHolder(worldPosition);
	}
	
	public void AddTowerOnMap(Vector3 worldPosition) {
		if (m_SelectedTowerButtonId >= 0 && m_SelectedTowerButtonId < m_TowerButtons.Length) {
			EarthControl.GetSingleton().HidePlaceHolder();
			
			// The selected button index is passed as the tower id, matching the order in which the
			// buttons were built.
			if (EarthControl.GetSingleton().AddTowerOnPosition(worldPosition
			                                                   , m_SelectedTowerButtonId
			                                                   )
			    ) {
				// On success the button goes into recharge, and the selection is cleared without
				// EnableButton so the recharge state is kept.
				m_TowerButtons[m_SelectedTowerButtonId].RechargeButton();
				
				m_SelectedTowerButtonId = -1;
				
				// The tower's cost changes the resource total, so every idle button is
				// re-evaluated.
				EnableDisableTowerButtons();
			}
			else { // could not place tower on map
				// A failed placement restores the button to its enabled look and clears the
				// selection.
				DeselectSelection();
			}
		}
	}
	
	/// <summary>
	/// Towers open their options panel, collectables are collected on touch, and every other result
	/// closes any options panel. The return value is true for any hit, including objects with other
	/// tags.
	/// </summary>
	public bool TestWorldObjectHit(Vector3 screenPosition) {
		GameObject hitObject;
		bool isObjectHit = EarthControl.GetSingleton().TestWorldObjectHit(screenPosition, out hitObject);

		bool showOption = false;
		if (isObjectHit) {
			switch(hitObject.tag) {
			case "Tower":
				m_SelectedTowerObject = hitObject;
				showOption = true;
				break;
			case "Collectable":
				// A collectable hit does not set showOption, so an options panel already open is
				// dismissed below.
				EnemyControl.GetSingleton().CollectCollectable(hitObject);
				break;
			}
		}
		
		if (showOption) {
			BringInTowerOptionPanel(hitObject);
		}
		else {
			DismissTowerOptionPanel();
		}

		return isObjectHit;
	}
	
	public void EnableDisableTowerButtons() {
		for (int i = 0; i < m_TowerButtons.Length; i++) {
			// Skipping active or recharging buttons keeps the selection and recharge visuals from
			// being overwritten by the resource check.
			if (m_TowerButtons[i].IsActive || m_TowerButtons[i].IsRecharging) { // currently already selected or recharging
				continue;
			}
			TowerClass towerClass = m_TowerButtons[i].Class;
			
			if (ResourceControl.GetSingleton().HasEnoughResources(towerClass) == true) {
				m_TowerButtons[i].EnableButton();
			}
			else {
				m_TowerButtons[i].DisableButton();
			}
		}
	}
	
	public void SetResourcesText(uint resources) {
		m_TextResources.Text = resources.ToString();
	}
	public void SetCollectablesText(uint collects) {
		m_TextCollects.Text = collects.ToString();
	}
	
	/// <summary>
	/// Adds elapsed time as a fraction of the summed wave time; with a total of 60 and a delta of
	/// 0.5 it adds about 0.0083. It stays unchanged when the total is zero, which happens when no
	/// map was loaded.
	/// </summary>
	public void UpdateWaveProgress(float deltaTime) {
		if (m_WaveTotalTime > 0.0f) {
			m_WaveProgressValue += deltaTime / m_WaveTotalTime;
		}
	}
	
	/// <summary>
	/// Only the options panel currently on screen is told to re-check its upgrades.
	/// </summary>
	public void UpdateTowerOptionUpgrades() {
		if (SubPanelManager.CurrentPanel != null) {
			if (SubPanelManager.CurrentPanel.name == PanelWeaponOptions) {
				WeaponOptions.OnResourcesIncreased();
			}
			else if (SubPanelManager.CurrentPanel.name == PanelGeneratorOptions) {
				GeneratorOptions.OnResourcesIncreased();
			}
		}
	}

	public void OnGamePaused() {
		// The hint overlay is optional, so the null check guards levels without it.
		if (TutorialOverlay.GetSingleton() != null) {
			TutorialOverlay.GetSingleton().DismissHintOverlay(); // also initialize next hint
			TutorialOverlay.GetSingleton().LoadNextHint();
		}

		// An open options panel is closed first, so the pause panel is the one SubPanelManager
		// shows.
		DismissTowerOptionPanel();
		
		SubPanelManager.BringIn(PanelGamePause);
		
		LevelManager.GetSingleton().PauseGame();
	}
	
	/// <summary>
	/// Time scale is reset before pausing so that fast-forward does not carry over; any open panel
	/// is dismissed so the lost panel replaces it.
	/// </summary>
	public void OnGameLost() {
		ResetTime();
		
		if (SubPanelManager.CurrentPanel != null) {
			SubPanelManager.Dismiss();
		}
		
		LevelManager.GetSingleton().PauseGame();
		// As on a win, the lost level cannot be paused and resumed.
		if (PauseButton) {
			PauseButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		AnalyticsData.GetSingleton().LogLevelFinish(GameManager.GetSingleton().CurrentMapId, LevelEndState.LevelFailed);
		LevelManager.GetSingleton().UpdateKillCount();

		if (EnemyControl.GetSingleton().IsNoMoreWaves) {
			// Losing after the last wave was already spawned counts as a near win.
			Achievements.GetSingleton().UnlockAchievement(eAchievement.SoClose);
		}
		AchievementData.GetSingleton().SaveAchievementData();
		
		SubPanelManager.BringIn(PanelGameLost);
	}
	
	/// <summary>
	/// Campaign wins unlock towers and move the next-campaign index forward, or end the campaign on
	/// the last map; quick-play wins only record collectables. Achievements and progress are then
	/// saved before the game pauses and the won panel comes in.
	/// </summary>
	public void OnGameWon() {
		ResetTime();
		
		if (SubPanelManager.CurrentPanel != null) {
			SubPanelManager.Dismiss();
		}
		
		int mapId = GameManager.GetSingleton().CurrentMapId;

		if (GameManager.GetSingleton().IsCampaignPlay) { // campaign mode
			// unlock
			List<TowerClassState> towersUnlock = MapLoader.GetSingleton().GetTowersUnlocked();
			UnlockTowers(towersUnlock);

			// In campaign play GetCurrentLevelIndex returns NextCampaignMap, so the next id is
			// that stored index plus one.
			int nextId = GetCurrentLevelIndex() + 1;
			if (nextId < LevelMapInfo.GetSingleton().MapCount) {
				LevelProgress.GetSingleton().SetNextCampaignMapId(nextId);
				LevelProgress.GetSingleton().SetQuickplayMapIdEnd(mapId); // quickplay end == current map
				Debug.Log("GuiControl.OnGameWon() NextCampaign: " + nextId + ", QuickMapEnd: " + mapId);

				SetPanelWonCampaign();
			}
			else {
				// The last campaign map is cleared, so neither next nor restart is offered; the
				// buy button is shown instead.
				m_PanelWonNextBtn.active = false;
				m_PanelWonRestartBtn.active = false;
				m_PanelWonBuyGameBtn.active = true;
				LevelProgress.GetSingleton().SetQuickplayMapIdEnd(mapId);

				// lucky survivor achievement
				Achievements.GetSingleton().UnlockAchievement(eAchievement.Survivor);
			}
			
			uint collectCountInMap = ResourceControl.GetSingleton().CollectablesValue;
			LevelProgress.GetSingleton().AddCollectablesForMap(mapId, collectCountInMap);

			AnalyticsData.GetSingleton().LogCollectedForMap(mapId, MapLoader.GetSingleton().TotalCollectables, collectCountInMap);
		}
		else { // quick play
			uint collectCountInMap = ResourceControl.GetSingleton().CollectablesValue;
			LevelProgress.GetSingleton().AddCollectablesForMap(mapId, collectCountInMap);

			SetPanelWonQuickPlay();
		}
		
		// Saved after the campaign or quick-play branch so that the unlocks and collectable counts
		// it recorded are persisted.
		LevelProgress.GetSingleton().SaveProgressData();
		TowerAvailability.GetSingleton().SaveTowerData();
		AnalyticsData.GetSingleton().LogLevelFinish(mapId, LevelEndState.LevelComplete);

		LevelManager.GetSingleton().UpdateKillCount(); // for achievements

		if (ResourceControl.GetSingleton().IsBatteryWeakest) {
			Achievements.GetSingleton().UnlockAchievement(eAchievement.CloseCall);
		}
		// Awarded when every collectable on the map was picked up.
		if (ResourceControl.GetSingleton().CollectCount == MapLoader.GetSingleton().TotalCollectables) {
			Achievements.GetSingleton().UnlockAchievement(eAchievement.Gatherer);
		}

		// Returns a fire class only if all buttons that have one share it.
		FireClass sameFireClass = CheckSameFireClassForWeapons();
		if (sameFireClass != FireClass.Null) {
			switch(sameFireClass) {
			case FireClass.Laser:
				Achievements.GetSingleton().UnlockAchievement(eAchievement.LaserMaster);
				break;
			case FireClass.Electric:
				Achievements.GetSingleton().UnlockAchievement(eAchievement.ElectricMaster);
				break;
			case FireClass.Plasma:
				Achievements.GetSingleton().UnlockAchievement(eAchievement.PlasmaMaster);
				break;
			case FireClass.Flame:
				Achievements.GetSingleton().UnlockAchievement(eAchievement.FlameMaster);
				break;
			case FireClass.Sonic:
				Achievements.GetSingleton().UnlockAchievement(eAchievement.SonicMaster);
				break;
			}
		}

		CheckPerfectDefenseAchievement(mapId);

		AchievementData.GetSingleton().SaveAchievementData();
	
		// Paused after all bookkeeping, just before the won panel is shown.
		LevelManager.GetSingleton().PauseGame();
		
		SubPanelManager.BringIn(PanelGameWon);
	}

	/// <summary>
	/// Tests only the right edge and the top edge, so everything to the left and below the column
	/// counts as inside. Example: with BR.x at 80 and TL.y at 200, the point (30, 150) is inside
	/// and (90, 150) is not.
	/// </summary>
	public bool IsInsideTowerButtonRegion(Vector3 screenPoint) {
		if (screenPoint.x < m_ButtonRegionBR.x && screenPoint.y < m_ButtonRegionTL.y) {
			return true;
		}
		return false;
	}

	// also checks out-of-rect upgrade descriptions
	public bool IsInsideTowerOptionsRegion(Vector3 screenPoint) {
		// Regions are measured lazily on the first query while the matching panel is open, because
		// the panel's world corners are only read here.
		if (IsMenuOpen) {
			if (SubPanelManager.CurrentPanel.name == PanelWeaponOptions) {
				CalculateTowerOptionRegion(WeaponOptions);
				CalculateWeaponUpgradeBtnRegion(WeaponOptions);
				
				return (IsWithinRegion(screenPoint, m_TowerOptionsRegionTL, m_TowerOptionsRegionBR)
				        || IsWithinRegion(screenPoint, m_WeaponOptionsUpgradeTL, m_WeaponOptionsUpgradeBR)
				        );
			}
			else if (SubPanelManager.CurrentPanel.name == PanelGeneratorOptions) {
				CalculateTowerOptionRegion(GeneratorOptions);
				CalculateGeneratorUpgradeBtnRegion(GeneratorOptions);

				return (IsWithinRegion(screenPoint, m_TowerOptionsRegionTL, m_TowerOptionsRegionBR)
				        || IsWithinRegion(screenPoint, m_GeneratorOptionsUpgradeTL, m_GeneratorOptionsUpgradeBR)
				        );					
			}
		}
		return false;
	}

	/// <summary>
	/// Fast-forward is blocked while a wave is spawning.
	/// </summary>
	public void NotifyEnemyWaveSpawn() {
		SetFastforwardBtnDisabled();
	}


	public void NotifyNoEnemyOnScene() {
		// Fast-forward becomes available again only when the scene is empty and no wave is still
		// spawning.
		if (EnemyControl.GetSingleton().IsSpawningWave == false) {
			SetFastforwardBtnNormal();
		}
	}
	
	// ui button calls
	public void OnSelectFastforwardBtn() {
		// The button then stays active until a wave spawn disables it or the scene empties and
		// sets it back to normal.
		LevelManager.GetSingleton().SpeedTimeScale();
		SetFastforwardBtnActive();
	}

	public void OnSelectRecycleBtn() {
		// Nothing happens unless a tower was picked through TestWorldObjectHit.
		if (m_SelectedTowerObject != null) {
			EarthControl.GetSingleton().RecycleTower(m_SelectedTowerObject);
			EarthControl.GetSingleton().HideTowerRangeDisplay();
			DismissTowerOptionPanel();
			m_SelectedTowerObject = null;
		}
	}

	public void OnSelectResumeBtn() {
		LevelManager.GetSingleton().ResumeGame();
		
		SubPanelManager.Dismiss();
	}
	
	/// <summary>
	/// Clears saved data, then reloads the index from GetCurrentLevelIndex, which in campaign play
	/// is the stored next-campaign index, not CurrentMapId.
	/// </summary>
	public void OnSelectRestartBtn() {
		GameManager.GetSingleton().ClearGameData();

		int mapId = GetCurrentLevelIndex();
		Debug.Log("GuiControl.OnSelectRestartBtn() current: " + mapId);
		
		GameManager.GetSingleton().SetMapIdToLoad(mapId);
		AnalyticsData.GetSingleton().LogRestartLevel(mapId);
		
		LoadingWindow.active = true;
		LoadMapScene();	
	}
	
	/// <summary>
	/// Used from the end panels: no save is written, and scene 0 is loaded.
	/// </summary>
	public void OnSelectMainMenuBtn() {
		GameManager.GetSingleton().ClearSelectedTowers();

		LoadingWindow.active = true;
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Leaving from pause resets time, saves every controller's state and, if saving fails, clears
	/// the data so no partial save is kept.
	/// </summary>
	public void OnSelectMainMenuBtnInPause() {
		ResetTime();
		
		PrepareGameControllersToSave();
		if (GameManager.GetSingleton().SaveGameData() == false) {
			Debug.LogWarning("GuiControl.OnSelectMainMenuBtnInPause() Failed to save game data.");
			GameManager.GetSingleton().ClearGameData();
		}
		GameManager.GetSingleton().ClearSelectedTowers();
		
		AnalyticsData.GetSingleton().LogLevelFinish(GameManager.GetSingleton().CurrentMapId, LevelEndState.LevelQuit);
		LevelManager.GetSingleton().UpdateKillCount();

		AchievementData.GetSingleton().SaveAchievementData();

		LoadingWindow.active = true;
		Application.LoadLevel(0);
	}
	
	/// <summary>
	/// Loads the campaign map index that OnGameWon stored through SetNextCampaignMapId.
	/// </summary>
	public void OnSelectNextLevelBtn() {
		int nextId = LevelProgress.GetSingleton().NextCampaignMap;
		Debug.Log("GuiControl.OnSelectNextLevelBtn() next: " + nextId);
		
		GameManager.GetSingleton().SetMapIdToLoad(nextId);
		AnalyticsData.GetSingleton().LogGotoNextLevel(GameManager.GetSingleton().CurrentMapId);
		AchievementData.GetSingleton().SaveAchievementData();

		LoadingWindow.active = true;
		LoadMapScene();
	}

	public void OnSelectPauseBtn() {
		OnGamePaused();
	}

	private void BringInTowerOptionPanel(GameObject towerObject) {
		// Weapon towers get the weapon panel and all other tower classes get the generator panel;
		// the tower is set on the panel before it is brought in.
		ITower towerScript = towerObject.GetComponent(typeof(ITower)) as ITower;
		if (towerScript != null) {
			EarthControl.GetSingleton().ShowTowerRangeDisplay(towerObject);

			TowerClass type = towerScript.TowerClass;
			if (TowerProperties.GetSingleton().IsWeapon(type)) {
				WeaponOptions.SetSelectedTower(towerScript);
				BringInWeaponPanel();
			}
			else {
				GeneratorOptions.SetSelectedTower(towerScript);
				BringInGeneratorPanel();
			}
		}
		else {
			Debug.LogWarning("GuiControl.ShowTowerOptions() Cannot find ITower component for object " + towerObject.name);
		}
	}
	
	/// <summary>
	/// If the weapon panel is already showing, it stays in place with the newly set tower; another
	/// open panel is dismissed first.
	/// </summary>
	private void BringInWeaponPanel() {
		if (SubPanelManager.CurrentPanel != null) {
			if (SubPanelManager.CurrentPanel.name != PanelWeaponOptions) {
				SubPanelManager.Dismiss();
				SubPanelManager.BringIn(PanelWeaponOptions);
			}
		}
		else {
			SubPanelManager.BringIn(PanelWeaponOptions);
		}
	}
	private void BringInGeneratorPanel() {
		if (SubPanelManager.CurrentPanel != null) {
			if (SubPanelManager.CurrentPanel.name != PanelGeneratorOptions) {
				SubPanelManager.Dismiss();
				SubPanelManager.BringIn(PanelGeneratorOptions);
			}
		}
		else {
			SubPanelManager.BringIn(PanelGeneratorOptions);
		}
	}
	
	/// <summary>
	/// Only the two tower options panels are closed, together with the range display; the pause,
	/// won and lost panels are left alone.
	/// </summary>
	private void DismissTowerOptionPanel() {
		if (SubPanelManager.CurrentPanel != null) {
			if (SubPanelManager.CurrentPanel.name == PanelGeneratorOptions
			    || SubPanelManager.CurrentPanel.name == PanelWeaponOptions) {
				EarthControl.GetSingleton().HideTowerRangeDisplay();
				DismissDynamicPanel();
			}
		}
	}
	
	private void DismissDynamicPanel() {
		SubPanelManager.Dismiss();
	}
	
	/// <summary>
	/// Each frame adds timeScale over the scaled delta, which undoes time scaling; at 2x speed with
	/// 0.04 scaled seconds per frame the sample is 50 fps. Averages below 30 are marked with
	/// asterisks.
	/// </summary>
	private void UpdateFps() {
		m_TimeLeft -= Time.deltaTime;
		m_FpsAccum += Time.timeScale/Time.deltaTime;
		++m_FrameCount;

		if( m_TimeLeft <= 0.0 ) {
			float fps = m_FpsAccum / m_FrameCount;
			string fpsText = "fps: " + fps.ToString("0.00");
			if (fps < 30.0f) {
				fpsText += " ***";
			}
			m_TextFps.Text = fpsText;

			m_TimeLeft = FpsUpdateInterval;
			m_FpsAccum = 0.0f;
			m_FrameCount = 0;
		}
	}
	
	/// <summary>
	/// Collects save state from every controller, this one included through its singleton, before
	/// GameManager writes the save.
	/// </summary>
	private void PrepareGameControllersToSave() {
		CameraControl.GetSingleton().PrepareToSave();
		EarthControl.GetSingleton().PrepareToSave();
		EnemyControl.GetSingleton().PrepareToSave();
		ResourceControl.GetSingleton().PrepareToSave();
		GuiControl.GetSingleton().PrepareToSave();
		InputControl.GetSingleton().PrepareToSave();
	}
	
	/// <summary>
	/// Hides the fast-forward animation object.
	/// </summary>
	private void WaveFFAnimDisable() {
		m_WaveForwardAnim.gameObject.active = false;
	}
	private void SetFastforwardBtnActive() {
		m_WaveForwardBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
		m_FFButtonState = 1; // activated
	}
	private void SetFastforwardBtnNormal() {
		m_WaveForwardBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		m_FFButtonState = 0; // normal
	}
	private void SetFastforwardBtnDisabled() {
		m_WaveForwardBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_FFButtonState = 2; // disabled
	}

	private void ResetTime() {
		LevelManager.GetSingleton().ResetTimeScale();
	}
	
	private void OnPanelWonBroughtIn(EZTransition ezTransition) {
		GameManager.GetSingleton().ClearGameData(); // mark no game data saved
	}
	private void OnPanelLostBroughtIn(EZTransition ezTransition) {
		GameManager.GetSingleton().ClearGameData(); // mark no game data saved
	}
	
	private void SetPanelWonQuickPlay() {
		m_PanelWonNextBtn.active = false;
		m_PanelWonRestartBtn.active = true;
	}
	
	private void SetPanelWonCampaign() {
		m_PanelWonRestartBtn.active = false;
		m_PanelWonNextBtn.active = true;
	}
	
	/// <summary>
	/// Each unlock is stored in TowerAvailability, and its icon is placed 60 units to the right of
	/// the previous one under the anchor. For three icons at 0, 60 and 120, the anchor then moves
	/// left by 60, so the icons end at -60, 0 and 60 around the original anchor.
	/// </summary>
	private void UnlockTowers(List<TowerClassState> towersUnlock) {
		if (towersUnlock != null && towersUnlock.Count > 0) {
			Vector3 pos = m_PanelWonIconAnchor.transform.position;
			float offset = 60f;
			Vector3 spaceOffset = new Vector3(offset, 0f, 0f);
			
			for (int i = 0; i < towersUnlock.Count; i++) {
				TowerClassState state = towersUnlock[i];
				
				TowerAvailability.GetSingleton().SetTowerState(state.Type, state.State);

				GameObject goIcon = Instantiate(UnlockTowerIcon, pos, Quaternion.identity) as GameObject;
				goIcon.transform.parent = m_PanelWonIconAnchor.transform;
				
				TowerIconUnlocked script = goIcon.GetComponent<TowerIconUnlocked>();
				script.SetIcon(state.Type);
				script.DisableButton(); // toggle animation
				
				pos += spaceOffset;
			}
			
			// center the towers
			if (towersUnlock.Count > 1) {
				float centerOffset = (towersUnlock.Count-1) * offset / 2f;
				// Icons are children of the anchor, so moving the anchor moves all of them
				// together.
				m_PanelWonIconAnchor.transform.position += new Vector3(-centerOffset, 0f, 0f);
			}

			m_PanelWonLblUnlocked.active = true;
		}
		else {
			// With nothing unlocked, the unlocked label is hidden.
			m_PanelWonLblUnlocked.active = false;
		}
	}

	/// <summary>
	/// Vector2.zero marks a corner that has not been measured, so each corner is projected from
	/// world to screen space only once, and the z component is dropped by the Vector2 conversion.
	/// </summary>
	private void CalculateTowerOptionRegion(TowerOptionBase towerOption) {
		if (m_TowerOptionsRegionTL == Vector2.zero) {
			m_TowerOptionsRegionTL = GuiCamera.WorldToScreenPoint(towerOption.PanelTopLeft);
		}
		if (m_TowerOptionsRegionBR == Vector2.zero) {
			m_TowerOptionsRegionBR = GuiCamera.WorldToScreenPoint(towerOption.PanelBottomRight);
		}
	}

	private void CalculateWeaponUpgradeBtnRegion(TowerOptionBase towerOption) {
		if (m_WeaponOptionsUpgradeTL == Vector2.zero) {
			m_WeaponOptionsUpgradeTL = GuiCamera.WorldToScreenPoint(towerOption.UpgradeBtnTopLeft);
		}
		
		if (m_WeaponOptionsUpgradeBR == Vector2.zero) {
			m_WeaponOptionsUpgradeBR = GuiCamera.WorldToScreenPoint(towerOption.UpgradeBtnBottomRight);
		}
	}

	private void CalculateGeneratorUpgradeBtnRegion(TowerOptionBase towerOption) {
		if (m_GeneratorOptionsUpgradeTL == Vector2.zero) {
			m_GeneratorOptionsUpgradeTL = GuiCamera.WorldToScreenPoint(towerOption.UpgradeBtnTopLeft);
		}
		
		if (m_GeneratorOptionsUpgradeBR == Vector2.zero) {
			m_GeneratorOptionsUpgradeBR = GuiCamera.WorldToScreenPoint(towerOption.UpgradeBtnBottomRight);
		}
	}

	/// <summary>
	/// Screen y grows upward, so a point must lie below the top-left y and above the bottom-right
	/// y; points on an edge count as outside.
	/// </summary>
	private bool IsWithinRegion(Vector2 screenPoint, Vector2 regionTopLeft, Vector2 regionBottomRight) {
		if (screenPoint.x > regionTopLeft.x && screenPoint.x < regionBottomRight.x
		    && screenPoint.y > regionBottomRight.y && screenPoint.y < regionTopLeft.y
		    ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads the map id and play mode from GameManager and loads that map with its scene.
	/// </summary>
	private void LoadMapScene() {
		int mapId = GameManager.GetSingleton().MapIdToLoad;
		bool isCampaign = GameManager.GetSingleton().IsCampaignPlay;
		GameManager.GetSingleton().LoadMapAndSceneForId(mapId, isCampaign);
	}

	/// <summary>
	/// Returns the shared fire class across all buttons, ignoring those with none; two different
	/// classes give Null. Examples: Laser, Null, Laser gives Laser; Laser, Plasma gives Null; all
	/// Null gives Null.
	/// </summary>
	private FireClass CheckSameFireClassForWeapons() {
		FireClass fireClass = FireClass.Null;
		
		foreach (TowerIconHud button in m_TowerButtons) {
			FireClass buttonFireClass = TowerProperties.GetSingleton().GetFireClass(button.Class);
			
			if (buttonFireClass == FireClass.Null) {
				continue;
			}
			
			if (fireClass == FireClass.Null) {
				fireClass = buttonFireClass;
			}
			else if (fireClass == buttonFireClass) {
				continue;
			}
			else {
				return FireClass.Null;
			}
		}
		return fireClass;
	}
	
	/// <summary>
	/// Only when the battery was never touched; map ids 3 through 24 map to PerfectDefense01
	/// through PerfectDefense22, so map 3 gives 01 and map 24 gives 22, and any other id returns
	/// without an award.
	/// </summary>
	private void CheckPerfectDefenseAchievement(int mapId) {
		if (ResourceControl.GetSingleton().IsBatteryUntouched) {
			eAchievement achievement;
			
			switch (mapId) {
			case 3:
				achievement = eAchievement.PerfectDefense01;
				break;
			case 4:
				achievement = eAchievement.PerfectDefense02;
				break;
			case 5:
				achievement = eAchievement.PerfectDefense03;
				break;
			case 6:
				achievement = eAchievement.PerfectDefense04;
				break;
			case 7:
				achievement = eAchievement.PerfectDefense05;
				break;
			case 8:
				achievement = eAchievement.PerfectDefense06;
				break;
			case 9:
				achievement = eAchievement.PerfectDefense07;
				break;
			case 10:
				achievement = eAchievement.PerfectDefense08;
				break;
			case 11:
				achievement = eAchievement.PerfectDefense09;
				break;
			case 12:
				achievement = eAchievement.PerfectDefense10;
				break;
			case 13:
				achievement = eAchievement.PerfectDefense11;
				break;
			case 14:
				achievement = eAchievement.PerfectDefense12;
				break;
			case 15:
				achievement = eAchievement.PerfectDefense13;
				break;
			case 16:
				achievement = eAchievement.PerfectDefense14;
				break;
			case 17:
				achievement = eAchievement.PerfectDefense15;
				break;
			case 18:
				achievement = eAchievement.PerfectDefense16;
				break;
			case 19:	
				achievement = eAchievement.PerfectDefense17;
				break;
			case 20:
				achievement = eAchievement.PerfectDefense18;
				break;
			case 21:
				achievement = eAchievement.PerfectDefense19;
				break;
			case 22:
				achievement = eAchievement.PerfectDefense20;
				break;
			case 23:
				achievement = eAchievement.PerfectDefense21;
				break;
			case 24:
				achievement = eAchievement.PerfectDefense22;
				break;
			default:
				return; // no achievement
			}
			
			Achievements.GetSingleton().UnlockAchievement(achievement);
		}
	}
	
	/// <summary>
	/// Campaign play returns the stored next-campaign index and quick play returns the current map
	/// id.
	/// </summary>
	private int GetCurrentLevelIndex() {
		if (GameManager.GetSingleton().IsCampaignPlay) {
			return LevelProgress.GetSingleton().NextCampaignMap;
		}
		else {
			return GameManager.GetSingleton().CurrentMapId;
		}
	}
	
	private bool m_IsInitialized;
	
	/// <summary>
	/// Indexed by tower id, in the order of GameManager.SelectedTowers.
	/// </summary>
	private TowerIconHud[] m_TowerButtons;
	private int m_SelectedTowerButtonId;
	private GameObject m_SelectedTowerObject; // used to keep track of clicked tower for upgrade, recycle

	private SpriteText	m_TextResources;
	private SpriteText	m_TextCollects;
	private SpriteText	m_TextFps;
	private float m_FpsAccum;
	private int m_FrameCount;
	private float m_TimeLeft;
	
	private GameObject m_EnemyWaveGui;
	
	/// <summary>
	/// Fraction of total wave time elapsed, fed to the progress bar in Update.
	/// </summary>
	private float m_WaveProgressValue;
	/// <summary>
	/// Sum of the map's wave times; zero when no map was loaded, which makes UpdateWaveProgress do
	/// nothing.
	/// </summary>
	private float m_WaveTotalTime;
	
	// dependent variables from m_EnemyWaveGui
	private UIProgressBar m_WaveProgressUI;
	private UIButton m_WaveForwardBtn;
	private PackedSprite m_WaveForwardAnim;
	private int m_FFButtonState;

	/// <summary>
	/// Screen-space corners from GuiCamera; top-left has the larger y, as IsWithinRegion expects.
	/// </summary>
	private Vector2 m_ButtonRegionTL;
	private Vector2 m_ButtonRegionBR;
	private Vector2 m_TowerOptionsRegionTL;
	private Vector2 m_TowerOptionsRegionBR;
	private Vector2 m_WeaponOptionsUpgradeTL;
	private Vector2 m_WeaponOptionsUpgradeBR;
	private Vector2 m_GeneratorOptionsUpgradeTL;
	private Vector2 m_GeneratorOptionsUpgradeBR;
	
	private GameObject m_PanelWonNextBtn;
	private GameObject m_PanelWonRestartBtn;
	private GameObject m_PanelWonIconAnchor;
	private GameObject m_PanelWonLblUnlocked;
	private GameObject m_PanelWonBuyGameBtn;
}
