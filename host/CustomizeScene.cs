/*
 * Builds the tower customisation scene. One root object carries Menu1Manager and a UIPanelManager,
 * and seven panels are stored in the manager's fields. Each panel is then given its children and
 * buttons, with each handler named by a string. The tower display prefabs and the tower list item
 * are made once and handed to both the tower almanac and the Armory. Panels and almanacs are built
 * first because the enemy icons and buttons take references to them, and StartPanels runs last.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// Scene 1, tower customisation: Menu1Manager with its panels, the five slots, the tower grid row
/// prefab, the eight enemy icons, the map overview, the almanacs and the Armory.
/// </summary>
public static class CustomizeScene
{
	public static void Build()
	{
		GameObject root = Obj("Menu1Manager");
		Menu1Manager menu = root.AddComponent<Menu1Manager>();
		UIPanelManager panels = root.AddComponent<UIPanelManager>();

		menu.PanelOverview = Panel(root, "PanelOverview");
		menu.PanelTowerSelect = Panel(root, "PanelTowerSelect");
		menu.PanelLoading = Panel(root, "PanelLoading");
		menu.PanelAlmanac = Panel(root, "PanelAlmanac");
		menu.PanelTowerAlmanac = Panel(root, "PanelTowerAlmanac");
		menu.PanelEnemyAlmanac = Panel(root, "PanelEnemyAlmanac");
		menu.PanelArmory = Panel(root, "PanelArmory");

		// Both builders below receive this same array and item, so the tower almanac and the
		// Armory show the same prefab objects.
		GameObject[] towers = MainMenuScene.DisplayTowers();
		GameObject towerItem = MainMenuScene.TowerItem();
		menu.AlmanacEnemy = MainMenuScene.BuildEnemyAlmanac(menu.PanelEnemyAlmanac, menu.PanelAlmanac);
		menu.AlmanacTower = MainMenuScene.BuildTowerAlmanac(menu.PanelTowerAlmanac, menu.PanelAlmanac, towerItem, towers);
		menu.TowerArmory = MainMenuScene.BuildArmory(menu.PanelArmory, menu.PanelAlmanac, towerItem, towers);

		GameObject p = menu.PanelOverview.gameObject;
		GameObject enemies = Obj("Enemies", p);
		// i runs from 1 to 8, giving Icon_01 to Icon_08; the single padded zero only works while i
		// stays below 10.
		for (int i = 1; i <= 8; ++i)
		{
			EnemyHexIcon icon = Add<EnemyHexIcon>(enemies, "Icon_0" + i);
			Button(icon.gameObject, "Button", icon, "OnSelectIcon");
			Sprite(icon.gameObject, "Icon", 9);
			icon.PanelOwner = menu.PanelOverview;
			icon.PanelAlmanac = menu.PanelEnemyAlmanac;
			icon.EnemyAlmanac = menu.AlmanacEnemy;
		}
		GameObject overview = Add<MapOverview>(p, "MapOverview").gameObject;
		for (int i = 1; i <= 3; ++i)
		{
			Sprite(overview, "MapSet" + i, 7).gameObject.active = false;
		}
		// This button both names PanelTowerSelect for the panel manager and calls the manager's
		// handler, while BtnAlmanac below only names a panel.
		PanelButton(p, "BtnNext", panels, "PanelTowerSelect", menu, "OnSelectMapviewNext");
		Button(p, "BtnBack", menu, "OnSelectMapviewBack");
		PanelButton(p, "BtnAlmanac", panels, "PanelAlmanac");

		p = menu.PanelTowerSelect.gameObject;
		Add<UIScrollList>(p, "ListTowers");
		GameObject slots = Obj("SelectedTowers", p);
		// Slots are numbered from zero, Slot0 to Slot4, unlike the enemy icons and the row
		// columns, which start at 1.
		for (int i = 0; i < 5; ++i)
		{
			TowerIcon<TowerIconSelect>(Obj("Slot" + i, slots));
		}
		PanelButton(p, "BtnPlay", panels, "PanelLoading", menu, "OnSelectTowerselectNext");
		PanelButton(p, "BtnBack", panels, "PanelOverview");
		PanelButton(p, "BtnAlmanac", panels, "PanelAlmanac");

		// The row prefab is kept on the manager rather than placed under ListTowers, and each row
		// holds four TowerIconChoose columns, Column1 to Column4.
		menu.TowerAddRow = Prefab("TowerAddRow");
		menu.TowerAddRow.AddComponent<UIListItemContainer>();
		for (int i = 1; i <= 4; ++i)
		{
			TowerIcon<TowerIconChoose>(Obj("Column" + i, menu.TowerAddRow));
		}

		p = menu.PanelAlmanac.gameObject;
		AlmanacButtons(p, menu);
		// The almanac menu is also reached back from an enemy icon's almanac, past the manager, so
		// its back button dismisses it by itself too.
		PanelButton(p, "BtnBack", panels, "PanelTowerSelect", menu.PanelAlmanac, "Dismiss");
		StartPanels(panels, menu.PanelOverview);
	}
}
