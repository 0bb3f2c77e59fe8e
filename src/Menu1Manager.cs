/*
 * Drives the pre-game menu for a campaign map: it previews the map and its enemies and lets the
 * player fill tower slots before play. Start builds everything: it finds the tower list, enables
 * as many selection slots as the map allows, wires eight enemy icons, shows the map frame and
 * fills a grid of tower choices. Picked towers enter slots through AddTower and return through
 * RemoveTower, both keyed by a tower's position in m_AvailableTowers, and the Next button is
 * enabled only while every slot is filled. Confirming copies the slots' classes to the game
 * manager and loads the map's scene once the loading panel appears.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu1Manager : MonoBehaviour
{
	public UIPanel PanelLoading;
	public UIPanel PanelOverview;
	public UIPanel PanelTowerSelect;
	public UIPanel PanelAlmanac;
	public UIPanel PanelTowerAlmanac;
	public TowerAlmanac AlmanacTower;
	public UIPanel PanelEnemyAlmanac;
	public EnemyAlmanac AlmanacEnemy;
	public GameObject TowerAddRow;
	public UIPanel PanelArmory;
	public Armory TowerArmory;
	
	/// <summary>
	/// Rows in the choice grid; each row has four columns, so the grid holds 36 cells.
	/// </summary>
	private readonly int TowerRows = 9;
	private static Menu1Manager m_Instance;
	private UIScrollList m_ListTowers;
	/// <summary>
	/// Holds only the enabled slots, in order from Slot0 upward.
	/// </summary>
	private List<TowerIconSelect> m_SelectedTowers;
	/// <summary>
	/// Choice icons for sold towers in grid order; an icon's position here is the index passed to
	/// SetIcon and later to RemoveTower.
	/// </summary>
	private List<TowerIconChoose> m_AvailableTowers;
	private UIBtnChangePanel m_TowerSelectNextBtn;
	private EnemyIconBase[] m_EnemyIcons;
	private MapOverview m_MapOverview;
	
	public static Menu1Manager GetSingleton()
	{
		return m_Instance;
	}
	
	private void Awake()
	{
		m_Instance = this;
	}
	
	private void Start()
	{
		if (AudioManager.GetSingleton().IsMenuMusicPlaying == false)
		{
			AudioManager.GetSingleton().FadeInMenuMusic();
		}

		GameObject listTowersObject = PanelTowerSelect.transform.FindChild("ListTowers").gameObject;
		if (listTowersObject != null)
		{
			m_ListTowers = listTowersObject.GetComponent<UIScrollList>();
			if (m_ListTowers == null)
			{
				Debug.LogError("Menu1Manager.Start(): Cannot find 'UIScrollList' ListTowers");
			}
		}
		
		m_SelectedTowers = new List<TowerIconSelect>();
		GameObject selectedTowersObject = PanelTowerSelect.transform.FindChild("SelectedTowers").gameObject;
		if (selectedTowersObject != null)
		{
			// Five slot objects, Slot0 to Slot4; with a slot count of 3, Slot0 to Slot2 become
			// empty selectable slots and Slot3 and Slot4 are hidden.
			for (int i = 0; i < 5; ++i)
			{
				string slotName = "Slot" + i;
				int towerSlotCount = MapLoader.GetSingleton().GetTowerSlotCount();
				bool slotActive = ( i < towerSlotCount ? true : false );
				AddSelectedTowerSlot(selectedTowersObject, slotName, slotActive);
			}
		}
		
		GameObject btnPlayObject = PanelTowerSelect.transform.FindChild("BtnPlay").gameObject;
		if (btnPlayObject != null)
		{
			m_TowerSelectNextBtn = btnPlayObject.GetComponent<UIBtnChangePanel>();
			// Next starts disabled; AddTower enables it once all enabled slots hold a tower.
			m_TowerSelectNextBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		// Fetch the overview of enemies (enemy icons)
		GameObject enemiesOverviewObject = PanelOverview.transform.FindChild("Enemies").gameObject;
		if (enemiesOverviewObject != null)
		{
			m_EnemyIcons = new EnemyIconBase[8];
			for (int i = 0; i < enemiesOverviewObject.transform.childCount; ++i)
			{
				GameObject enemyIcon = enemiesOverviewObject.transform.GetChild(i).gameObject;
				// Children named Icon_01 to Icon_08 land at indexes 0 to 7 whatever their order
				// under the parent; any other name only logs a warning.
				switch(enemyIcon.name)
				{
				case "Icon_01":
					m_EnemyIcons[0] = enemyIcon.GetComponent(typeof(EnemyIconBase)) as EnemyIconBase;
					break;
				case "Icon_02":
					m_EnemyIcons[1] = enemyIcon.GetComponent(typeof(EnemyIconBase)) as EnemyIconBase;
					break;
				case "Icon_03":
					m_EnemyIcons[2] = enemyIcon.GetComponent(typeof(EnemyIconBase)) as EnemyIconBase;
					break;
				case "Icon_04":
					m_EnemyIcons[3] = enemyIcon.GetComponent(typeof(EnemyIconBase)) as EnemyIconBase;
					break;
				case "Icon_05":
					m_EnemyIcons[4] = enemyIcon.GetComponent(typeof(EnemyIconBase)) as EnemyIconBase;
					break;
				case "Icon_06":
					m_EnemyIcons[5] = enemyIcon.GetComponent(typeof(EnemyIconBase)) as EnemyIconBase;
					break;
				case "Icon_07":
					m_EnemyIcons[6] = enemyIcon.GetComponent(typeof(EnemyIconBase)) as EnemyIconBase;
					break;
				case "Icon_08":
					m_EnemyIcons[7] = enemyIcon.GetComponent(typeof(EnemyIconBase)) as EnemyIconBase;
					break;
				default:
					Debug.LogWarning("Menu1Manager.Start(): Incorrect child name '" + enemyIcon.name + "'");
					break;
				}
			}
		}
		
		// Fetch the enemy types for the current map and setup the overview.
		List<int> enemyTypes = MapLoader.GetSingleton().GetEnemyTypes();
		if (enemyTypes != null && enemyTypes.Count > 0)
		{
			// With three enemy types, icons 0 to 2 show them and icons 3 to 7 are disabled; a null
			// or empty list leaves every icon untouched.
			for (int i = 0; i < m_EnemyIcons.Length; ++i)
			{
				if (i < enemyTypes.Count)
				{
					m_EnemyIcons[i].SetEnemyId(enemyTypes[i]);
				}
				else
				{
					m_EnemyIcons[i].Disable();
				}
			}
		}
		
		// Fetch the correspondent sprite for the current map.
		GameObject mapOverviewObject = PanelOverview.transform.FindChild("MapOverview").gameObject;
		m_MapOverview = mapOverviewObject.GetComponent<MapOverview>();
		int currentMapId = GameManager.GetSingleton().CurrentMapId;
		// Only ids from 4 up to MapCount - 1 get a frame, matching the id range MapOverview counts
		// its sheets from.
		if (currentMapId > 3 && currentMapId < LevelMapInfo.GetSingleton().MapCount)
		{
			m_MapOverview.SetFrameForMapId(currentMapId);
		}
		else
		{
			Debug.LogWarning("Menu1Manager.Start() Invalid map id '" + currentMapId + "' for customizable map.");
		}
		
		// Hands the armory UpdateTowerIconAvailability, which rebuilds the choice grid and the
		// tower almanac.
		TowerArmory.SetTowerAlmanacUpdateDelegate(UpdateTowerIconAvailability);
		
		LoadAvailableTowers();
	}
	
	private void AddSelectedTowerSlot(GameObject parent, string name, bool isEnable)
	{
		GameObject selectedTowerSlot = parent.transform.FindChild(name).gameObject;
		if (selectedTowerSlot != null)
		{
			if (isEnable)
			{
				TowerIconSelect selectedTower = selectedTowerSlot.GetComponent<TowerIconSelect>();
				selectedTower.SetIconEmpty();
				m_SelectedTowers.Add(selectedTower);
			}
			else
			{
				selectedTowerSlot.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Creates TowerRows rows and fills their four columns left to right, so the tower index runs 0
	/// to 35 across the grid; the second row's third column holds index 6.
	/// </summary>
	private void LoadAvailableTowers()
	{
		m_AvailableTowers = new List<TowerIconChoose>();
		UIListItemContainer newRow;
		int towerIndex = 0;
		for (int i = 0; i < TowerRows; ++i) {
			newRow = (UIListItemContainer) m_ListTowers.CreateItem(TowerAddRow);
			/* Column1 */
			GameObject columnObject = newRow.gameObject.transform.FindChild("Column1").gameObject;
			SetColumnIcon(columnObject, towerIndex++, false);
			
			/* Column2 */
			columnObject = newRow.gameObject.transform.FindChild("Column2").gameObject;
			SetColumnIcon(columnObject, towerIndex++, false);
			
			/* Column3 */
			columnObject = newRow.gameObject.transform.FindChild("Column3").gameObject;
			SetColumnIcon(columnObject, towerIndex++, false);
			
			/* Column4 */
			columnObject = newRow.gameObject.transform.FindChild("Column4").gameObject;
			SetColumnIcon(columnObject, towerIndex++, false);
		}
	}
	
	/// <summary>
	/// Reuses the rows LoadAvailableTowers created and rebuilds m_AvailableTowers from scratch, so
	/// positions handed out earlier are reassigned and towers already in a slot are marked again.
	/// Scrolls back to the top afterwards.
	/// </summary>
	private void UpdateTowerSelectGrid()
	{
		m_AvailableTowers.Clear();
		UIListItemContainer newRow;
		int towerIndex = 0;
		for (int i = 0; i < TowerRows; ++i) {
			newRow = (UIListItemContainer) m_ListTowers.GetItem(i);
			
			/* Column1 */
			GameObject columnObject = newRow.gameObject.transform.FindChild("Column1").gameObject;
			SetColumnIcon(columnObject, towerIndex++, true);
			
			/* Column2 */
			columnObject = newRow.gameObject.transform.FindChild("Column2").gameObject;
			SetColumnIcon(columnObject, towerIndex++, true);
			
			/* Column3 */
			columnObject = newRow.gameObject.transform.FindChild("Column3").gameObject;
			SetColumnIcon(columnObject, towerIndex++, true);
			
			/* Column4 */
			columnObject = newRow.gameObject.transform.FindChild("Column4").gameObject;
			SetColumnIcon(columnObject, towerIndex++, true);
		}
		
		m_ListTowers.ScrollToItem(0, 0.0f);
	}
	
	/// <summary>
	/// Cells past the last tower class are disabled. A tower not in the Sold state is shown locked
	/// and left out of m_AvailableTowers, so positions count only sold towers: with states Sold,
	/// not Sold, Sold, cells 0 and 2 get positions 0 and 1.
	/// </summary>
	private void SetColumnIcon(GameObject columnItem, int index, bool isUpdating)
	{
		List<TowerClassState> towerClasses = TowerAvailability.GetSingleton().GetTowerClassStates();
		TowerIconChoose towerChoose = columnItem.GetComponent<TowerIconChoose>();
		
		if (index < towerClasses.Count)
		{
			TowerClass towerType = towerClasses[index].Type;
			TowerState towerState = towerClasses[index].State;
			
			// SetIcon runs before the state check, so locked cells still show their tower.
			towerChoose.SetIcon(m_AvailableTowers.Count, towerClasses[index].Type);
			
			if (towerState != TowerState.Sold)
			{
				towerChoose.SetIconLocked();
				return;
			}
			
			// Only during an update: a tower already in a slot gets its choice button disabled.
			if (isUpdating == true && IsButtonAlreadySelected(towerType) == true)
			{
				towerChoose.DisableButton();
				// The slot holding this tower follows it to its new position, which RemoveTower enables.
				foreach (TowerIconSelect towerIcon in m_SelectedTowers)
				{
					if (!towerIcon.IsEmpty && towerIcon.Class == towerType)
					{
						towerIcon.SetIcon(m_AvailableTowers.Count, towerType);
					}
				}
			}
			
			m_AvailableTowers.Add(towerChoose);
		}
		else
		{
			towerChoose.DisableObject();
		}
	}
	
	private int GetNextEmptySlotIndex()
	{
		// Stays -1 when every slot is filled.
		int index = -1;
		for (int i = 0; i < m_SelectedTowers.Count; ++i)
		{
			if (m_SelectedTowers[i].IsEmpty == true)
			{
				index = i;
				break;
			}
		}
		return index;
	}
	
	/// <summary>
	/// Also returns true when there are no enabled slots.
	/// </summary>
	private bool IsSlotsFull()
	{
		for (int i = 0; i < m_SelectedTowers.Count; ++i)
		{
			if (m_SelectedTowers[i].IsEmpty)
			{
				return false;
			}
		}
		return true;
	}
		
	private bool IsButtonAlreadySelected(TowerClass towerClass)
	{
		foreach (TowerIconSelect towerIcon in m_SelectedTowers)
		{
			// An emptied slot keeps the class it held.
			if(!towerIcon.IsEmpty && towerIcon.Class == towerClass)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void OnSelectMapviewNext()
	{
	}
	
	public void OnSelectMapviewBack()
	{
		// Goes straight back to the scene at build index 0.
		Application.LoadLevel(0);
	}
	
	public void OnSelectTowerselectNext()
	{
		// Clearing first means repeated presses do not add the towers twice; the loading panel's
		// delegate is registered here, but this method does not bring the panel in.
		GameManager.GetSingleton().ClearSelectedTowers();
		foreach (TowerIconSelect towerIcon in m_SelectedTowers)
		{
			GameManager.GetSingleton().AddSelectedTower(towerIcon.Class);
		}
		
		AudioManager.GetSingleton().FadeOutMenuMusic();
		PanelLoading.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(OnLoadingPanelBroughtIn);
	}
	
	public void OnSelectAlienAlmanac()
	{
		AlmanacEnemy.SetEnemyClass(0);
		PanelEnemyAlmanac.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(AlmanacEnemy.OnAlmanacPanelBroughtIn);
		PanelAlmanac.Dismiss();
		PanelEnemyAlmanac.BringIn();
		
		AnalyticsData.GetSingleton().LogPageVisit("Alien Almanac from Customize");
	}
	
	public void OnSelectTowerAlmanac()
	{
		AlmanacTower.SelectFirstItem();
		PanelTowerAlmanac.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(AlmanacTower.OnAlmanacPanelBroughtIn);
		PanelAlmanac.Dismiss();
		PanelTowerAlmanac.BringIn();
		
		AnalyticsData.GetSingleton().LogPageVisit("Tower Almanac from Customize");
	}
	
	public void OnSelectArmoryBtn()
	{
		TowerArmory.SelectFirstItem();
		PanelArmory.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddTransitionEndDelegate(TowerArmory.OnArmoryPanelBroughtIn);
		PanelAlmanac.Dismiss();
		PanelArmory.BringIn();
		
		AnalyticsData.GetSingleton().LogPageVisit("Armory from Customize");
	}
	
	/// <summary>
	/// Fills the first empty slot with the tower and its position, returning false without change
	/// when all slots are full. The fullness check runs in both cases and enables Next whenever
	/// every slot holds a tower.
	/// </summary>
	public bool AddTower(int index, TowerClass type)
	{
		int slotIndex = GetNextEmptySlotIndex();
		bool ret = false;
		if(slotIndex >= 0)
		{
			m_SelectedTowers[slotIndex].SetIcon(index, type);
			ret = true;
		}
		
		if(IsSlotsFull() == true)
		{
			m_TowerSelectNextBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		
		return ret;
	}
	
	public void RemoveTower(int index)
	{
		// Re-enables the choice at this position in m_AvailableTowers; Next stays disabled until
		// AddTower fills every slot again.
		m_AvailableTowers[index].EnableButton();
		m_TowerSelectNextBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
	}
	
	public void UpdateTowerIconAvailability()
	{
		UpdateTowerSelectGrid();
		AlmanacTower.UpdateAvailableTowers();
	}
	
	public void OnLoadingPanelBroughtIn(EZTransition ezTransition)
	{
		// Loads the scene for the current map id once the loading panel has fully appeared.
		int mapId = GameManager.GetSingleton().CurrentMapId;
		string nextScene = LevelMapInfo.GetSingleton().GetSceneForMapId(mapId);
		Application.LoadLevel(nextScene);
	}
}
