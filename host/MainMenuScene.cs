/*
 * Builds the main menu scene. It first creates the GameManager, the AudioManager with a MenuMusic
 * audio source, and the SaveGameManager. It then creates a root carrying Menu0Manager and a
 * UIPanelManager, with ten panels kept in the manager's fields, each filled with children and with
 * buttons whose handlers are named by string. The shared region builds parts that the
 * customisation scene also calls: one tower list item and one array of display prefabs are made
 * per scene and passed to both the Armory and the tower almanac. Each almanac builder stores its
 * owner panel and its return panel on the component it creates, and returns that component.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// Scene 0, the main menu: the kept managers, Menu0Manager with its ten panels and the children its
/// scripts look up, the Armory and both almanacs, each button wired to its handler.
/// </summary>
public static class MainMenuScene
{
	public static void Build()
	{
		Obj("GameManager").AddComponent<GameManager>();
		GameObject audio = Obj("AudioManager");
		audio.AddComponent<AudioManager>();
		Add<AudioSource>(audio, "MenuMusic");
		Obj("SaveGameManager").AddComponent<SaveGameManager>();

		GameObject root = Obj("Menu0Manager");
		Menu0Manager menu = root.AddComponent<Menu0Manager>();
		UIPanelManager panels = root.AddComponent<UIPanelManager>();

		menu.PanelPlayMode = Panel(root, "PanelPlayMode");
		menu.PanelSettings = Panel(root, "PanelSettings");
		menu.PanelMapSelect = Panel(root, "PanelMapSelect");
		menu.PanelLoading = Panel(root, "PanelLoading");
		menu.PanelAlmanac = Panel(root, "PanelAlmanac");
		menu.PanelAlmanacAlien = Panel(root, "PanelAlmanacAlien");
		menu.PanelAlmanacTowers = Panel(root, "PanelAlmanacTowers");
		menu.PanelWarning = Panel(root, "PanelWarning");
		menu.PanelMoreGames = Panel(root, "PanelMoreGames");
		menu.PanelArmory = Panel(root, "PanelArmory");

		GameObject p = menu.PanelPlayMode.gameObject;
		Button(p, "BtnCampaign", menu, "OnSelectCampaignBtn");
		Button(p, "BtnQuickplay", menu, "OnSelectQuickplayBtn");
		Button(p, "BtnLoadSaved", menu, "OnSelectLoadSavedBtn");
		// The PanelButton form that takes a handler both names the target panel for the panel
		// manager and calls the manager's method; the form without a handler, as on BtnSettings,
		// only names the panel.
		PanelButton(p, "BtnAlmanac", panels, "PanelAlmanac", menu, "OnSelectAlmanacBtn");
		PanelButton(p, "BtnSettings", panels, "PanelSettings");
		Button(p, "BtnMoreGames", menu, "OnSelectMoreGamesBtn");
		Button(p, "BtnInfo", menu, "OnSelectInfoBtn");
		Button(p, "BtnExit", menu, "OnSelectExitBtn");

		p = menu.PanelSettings.gameObject;
		Sprite(p, "IcoAudio", 2);
		Button(p, "BtnAudio", menu, "OnSelectAudioBtn");
		Button(p, "BtnAchievements", menu, "OnSelectAchievementsBtn");
		PanelButton(p, "BtnBack", panels, "PanelPlayMode");

		p = menu.PanelMapSelect.gameObject;
		List(p, "ListMapSelect", menu, "OnSelectMapItem");
		Button(p, "BtnPlay", menu, "OnSelectPlayBtn");
		Text(p, "TextMapdata");
		Button(p, "BtnBack", menu, "OnSelectQuickPlayBackBtn");
		// The map list item is kept on the manager as a separate object and is not placed under
		// ListMapSelect here.
		menu.LItemMapselect = ListItem("LItemMapselect");
		Sprite(menu.LItemMapselect, "MapIcon", 23);
		// No purchase code exists: the buy button is only shown or hidden.
		menu.ButtonBuyGame = Add<UIButton>(p, "ButtonBuyGame").gameObject;
		menu.ButtonBuyGame.active = false;

		p = menu.PanelWarning.gameObject;
		Button(p, "BtnYes", menu, "OnSelectWarningYesBtn");
		Button(p, "BtnNo", menu, "OnSelectWarningNoBtn");

		p = menu.PanelMoreGames.gameObject;
		menu.MoreGamesLoader = Add<LoadMoreGames>(p, "MoreGames");
		Button(p, "BtnBack", menu, "OnSelectMoreGamesBackBtn");

		p = menu.PanelAlmanac.gameObject;
		AlmanacButtons(p, menu);
		PanelButton(p, "BtnBack", panels, "PanelPlayMode");

		GameObject[] towers = DisplayTowers();
		GameObject towerItem = TowerItem();
		// Menu0Manager keeps only the Armory, so these two almanacs are not stored on it, though
		// each builder still gives its almanac the owner and return panels.
		BuildEnemyAlmanac(menu.PanelAlmanacAlien, menu.PanelAlmanac);
		BuildTowerAlmanac(menu.PanelAlmanacTowers, menu.PanelAlmanac, towerItem, towers);
		menu.TowerArmory = BuildArmory(menu.PanelArmory, menu.PanelAlmanac, towerItem, towers);

		// Runs last, once every panel and button exists, and makes PanelPlayMode the first panel.
		StartPanels(panels, menu.PanelPlayMode);
	}

	#region Shared with the customisation scene
	/// <summary>The list item used by the Armory and the tower almanac.</summary>
	public static GameObject TowerItem()
	{
		GameObject item = ListItem("LItemTower");
		Sprite(item, "IconBackglow", 2);
		Sprite(item, "IconState", 3);
		Sprite(item, "IconTower", 34);
		return item;
	}

	/// <summary>One display prefab per TowerClass: weapons carry their display meshes.</summary>
	public static GameObject[] DisplayTowers()
	{
		// The array has one entry per TowerClass value from 0 to 33, which relies on TowerClass
		// having its members in that range. Each name uses the enum's text, so it is Display
		// followed by the member name; a value with no matching member would give its digits
		// instead.
		GameObject[] towers = new GameObject[34];
		for (int i = 0; i < towers.Length; ++i)
		{
			TowerClass towerClass = (TowerClass)i;
			towers[i] = Prefab("Display" + towerClass);
			// Classes before Weapon_01 keep a bare prefab with no display component and no mesh
			// children.
			if (i < (int)TowerClass.Weapon_01)
			{
				continue;
			}
			// A one-mesh tower gets a single TowerMesh child, and every other weapon gets both a
			// TurretBase and a Turret child.
			if (IsOneMeshTower(towerClass))
			{
				WeaponDisplaySingle single = towers[i].AddComponent<WeaponDisplaySingle>();
				// Column and Row place index i in a grid eight wide, using the full TowerClass
				// index rather than counting from Weapon_01. For example, i = 19 gives Column 3
				// and Row 2, and the last entry, 33, gives Column 1 and Row 4.
				single.Size = 8; single.Column = i % 8; single.Row = i / 8;
				MeshChild(towers[i], "TowerMesh");
			}
			else
			{
				WeaponDisplayDouble twin = towers[i].AddComponent<WeaponDisplayDouble>();
				twin.Size = 8; twin.Column = i % 8; twin.Row = i / 8;
				MeshChild(towers[i], "TurretBase");
				MeshChild(towers[i], "Turret");
			}
		}
		return towers;
	}

	/// <summary>The tower stat children shared by the Armory and the tower almanac.</summary>
	private static void StatChildren(GameObject parent, out UIProgressBar attack, out UIProgressBar range,
		out UIProgressBar rate, out UIProgressBar output, out SpriteText fireclass)
	{
		// The out parameters let each builder pass its component's fields straight in, which C#
		// allows only because these are fields and not properties.
		GameObject generator = Obj("PropertiesGenerator", parent);
		output = Bar(generator, "LevelOutput");
		GameObject weapons = Obj("PropertiesWeapons", parent);
		attack = Bar(weapons, "LevelAttack");
		range = Bar(weapons, "LevelRange");
		rate = Bar(weapons, "LevelRate");
		fireclass = Text(weapons, "TextFireclass");
		Obj("TowerDisplay", parent);
	}

	/// <summary>
	/// Builds a child named Armory under the owner panel. It gets the shared stat children plus the
	/// cost, price, collectables and buy parts that the tower almanac lacks. The back panel is
	/// stored as PanelReturn, and both scenes pass their PanelAlmanac for it.
	/// </summary>
	public static Armory BuildArmory(UIPanel owner, UIPanel back, GameObject item, GameObject[] towers)
	{
		Armory armory = Add<Armory>(owner.gameObject, "Armory");
		GameObject a = armory.gameObject;
		StatChildren(a, out armory.LevelAttack, out armory.LevelRange, out armory.LevelRate,
			out armory.LevelOutput, out armory.TextFireclass);
		List(a, "ListTowerSelect", armory, "OnSelectListItem");
		armory.TextCost = Text(a, "TextCost");
		armory.TextRecycle = Text(a, "TextRecycle");
		armory.TextDescription = Text(a, "TextDescription");
		armory.TextCollectables = Text(a, "TextCollectables");
		armory.TextTowerPrice = Text(a, "TextTowerPrice");
		armory.BuyButton = Button(a, "BtnBuy", armory, "OnSelectBuyBtn");
		Button(a, "BtnBack", armory, "OnSelectBackBtn");
		armory.PanelOwner = owner;
		armory.PanelReturn = back;
		armory.LitemTowerPrefab = item;
		armory.DisplayTowerPrefabs = towers;
		return armory;
	}

	/// <summary>
	/// Has the same shape as BuildArmory but without the buy button, the price and the
	/// collectables, and the child under its owner is named Almanac.
	/// </summary>
	public static TowerAlmanac BuildTowerAlmanac(UIPanel owner, UIPanel back, GameObject item, GameObject[] towers)
	{
		TowerAlmanac almanac = Add<TowerAlmanac>(owner.gameObject, "Almanac");
		GameObject a = almanac.gameObject;
		StatChildren(a, out almanac.LevelAttack, out almanac.LevelRange, out almanac.LevelRate,
			out almanac.LevelOutput, out almanac.TextFireclass);
		List(a, "ListTowerSelect", almanac, "OnSelectListItem");
		almanac.TextCost = Text(a, "TextCost");
		almanac.TextRecycle = Text(a, "TextRecycle");
		almanac.TextDescription = Text(a, "TextDescription");
		Button(a, "BtnBack", almanac, "OnSelectBackBtn");
		almanac.PanelOwner = owner;
		almanac.PanelReturn = back;
		almanac.LitemTowerPrefab = item;
		almanac.DisplayTowerPrefabs = towers;
		return almanac;
	}

	/// <summary>
	/// Unlike the tower builders, this one makes its own LItemAlien list item instead of taking one
	/// as a parameter.
	/// </summary>
	public static EnemyAlmanac BuildEnemyAlmanac(UIPanel owner, UIPanel back)
	{
		EnemyAlmanac almanac = Add<EnemyAlmanac>(owner.gameObject, "Almanac");
		GameObject a = almanac.gameObject;
		Obj("AlienDisplay", a);
		List(a, "ListAlienSelect", almanac, "OnSelectListItem");
		almanac.LevelAttack = Bar(a, "LevelAttack");
		almanac.LevelArmor = Bar(a, "LevelArmor");
		almanac.LevelSpeed = Bar(a, "LevelSpeed");
		almanac.TextDescription = Text(a, "TextDescription");
		Button(a, "BtnBack", almanac, "OnSelectBackBtn");
		almanac.PanelOwner = owner;
		almanac.PanelReturn = back;
		almanac.LitemAlienPrefab = ListItem("LItemAlien");
		Sprite(almanac.LitemAlienPrefab, "IconEnemy", 8);
		Sprite(almanac.LitemAlienPrefab, "IconBackglow", 2);
		// Fills the array the component already holds, so that array's length sets the count: a
		// length of 8 gives DisplayAlien01 to DisplayAlien08. The single padded zero only works up
		// to 9.
		for (int i = 0; i < almanac.DisplayAliensPrefab.Length; ++i)
		{
			almanac.DisplayAliensPrefab[i] = Prefab("DisplayAlien0" + (i + 1));
		}
		return almanac;
	}
	#endregion
}
