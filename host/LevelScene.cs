using System.Text;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The level scene (every map id loads it): LevelManager, the camera on its pivot with the boundary,
/// the globe with its prefabs, the enemy, resource, GUI and input controllers, and the tutorial
/// overlay. Hidden panels are built with their own object inactive and their children active (the
/// engine's per-object active flag), so the scripts on the children wake with the scene.
/// </summary>
public static class LevelScene
{
	/// <summary>The globe's scale: the map's radius is 10 times it.</summary>
	private const float GlobeScale = 5f;
	/// <summary>The camera's distance from the globe's centre, above the map's centre (+Y pole).</summary>
	private const float CameraDistance = 90f;
	/// <summary>Where the GUI lives in the world; the GUI camera maps it 1:1 to screen pixels around the centre.</summary>
	private static readonly Vector3 GuiOrigin = new Vector3(2000f, 0f, 0f);

	private static readonly string[] TowerMeshes1 = { "TowerMesh" };
	private static readonly string[] TowerMeshes2 = { "TurretBase", "Turret" };
	private static readonly string[] TowerMeshes3 = { "TurretBase", "Turret/TurretMesh" };

	public static void Build()
	{
		// First, so its Awake runs before any object registers with it.
		Obj("LevelManager").AddComponent<LevelManager>();
		BuildCamera();
		BuildEarth();
		BuildEnemyControl();
		Obj("ResourceControl").AddComponent<ResourceControl>().MainBatteryPrefab = BatteryPrefab();
		BuildGui();
		Obj("InputControl").AddComponent<InputControl>();
		BuildTutorial();
	}

	#region world
	private static void BuildCamera()
	{
		GameObject pivot = Obj("_CameraPivot");
		GameObject camera = Obj("MainCamera", pivot);
		camera.tag = "MainCamera";
		camera.transform.localPosition = new Vector3(0f, CameraDistance, 0f);
		// Looks down at the map's centre.
		camera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraControl>();

		// Around the camera's start: the camera may orbit about 29 degrees away from the map's centre.
		GameObject boundary = Obj("_CameraBoundary");
		boundary.layer = 2;
		boundary.transform.position = new Vector3(0f, CameraDistance, 0f);
		boundary.AddComponent<SphereCollider>().radius = 45f;
	}

	private static void BuildEarth()
	{
		GameObject globe = Obj("Earth");
		globe.layer = 8;
		globe.transform.localScale = new Vector3(GlobeScale, GlobeScale, GlobeScale);
		globe.AddComponent<SphereCollider>().radius = 10f;
		EarthControl earth = globe.AddComponent<EarthControl>();

		earth.TileDefaultPrefab = Prefab("TileDefault");
		earth.TilePathPrefab = Prefab("TilePath");
		earth.TileTowerablePrefab = Prefab("TileTowerable");

		earth.TargetRegionPrefab = Prefab("TargetRegion");
		TargetRegion region = earth.TargetRegionPrefab.AddComponent<TargetRegion>();
		Add<MeshRenderer>(earth.TargetRegionPrefab, "RegionMesh");
		region.EnabledMaterial = new Material();
		region.DisabledMaterial = new Material();
		region.SelectedMaterial = new Material();

		earth.TowerBadgePrefab = Prefab("TowerBadge");
		earth.TowerBadgePrefab.AddComponent<BadgeUpgrade>();
		Frames(earth.TowerBadgePrefab.AddComponent<PackedSprite>(), 6);

		earth.TowerPrefabs = new GameObject[34];
		for (int i = 0; i < earth.TowerPrefabs.Length; ++i)
		{
			earth.TowerPrefabs[i] = TowerPrefab((TowerClass)i);
		}

		earth.ProjectilePrefabs = new GameObject[] { ProjectilePrefab<FireballProjectile>("Fireball"), ProjectilePrefab<PlasmaballProjectile>("Plasmaball") };
		// Bullet ids as the towers use them: 0 (Weapon_06), 1 (Weapon_15), 2 (Weapon_12), 3 (Weapon_14).
		earth.BulletPrefabs = new GameObject[] { ShotPrefab<BulletFire>("BulletFire"), ShotPrefab<BulletGreen>("BulletGreen"),
			ShotPrefab<BulletFlameburst>("BulletFlameburst"), ShotPrefab<BulletFlameburst>("BulletFlameburst2") };
		// Sonic ids 0 (Weapon_08) and 1 (Weapon_18, Weapon_26).
		earth.SonicPrefabs = new GameObject[] { ShotPrefab<SonicRing1>("SonicRing1"), ShotPrefab<SonicRing1>("SonicRing2") };
	}

	/// <summary>
	/// A tower of that class: its script, tag Tower and a collider on the root, the badge anchor,
	/// and the children its Awake looks up.
	/// </summary>
	private static GameObject TowerPrefab(TowerClass towerClass)
	{
		int id = (int)towerClass;
		bool isGenerator = id < (int)TowerClass.Weapon_01;
		string script = isGenerator ? "Generator0" + (id + 1) : "WeaponTower" + (id - 3).ToString("00");
		GameObject tower = Prefab(script);
		tower.tag = "Tower";
		tower.AddComponent(typeof(TowerBase).Assembly.GetType(script));
		SphereCollider collider = tower.AddComponent<SphereCollider>();
		collider.center = new Vector3(0f, 1f, 0f);
		collider.radius = 1.5f;
		Obj("BadgeAnchor", tower);

		if (isGenerator)
		{
			Clips(tower.AddComponent<Animation>(), "high", "moderate", "weak", "die");
			tower.AddComponent<AudioSource>();
			string[][] meshes = {
				new string[] { "gen01_base", "gen01_cylinder" },
				new string[] { "gen02_base", "gen02_blade" },
				new string[] { "gen03_base", "gen03_solar_01", "gen03_solar_02", "gen03_solar_03", "gen03_solar_04" },
				new string[] { "gen04_base", "gen04_bars" } };
			foreach (string mesh in meshes[id])
			{
				MeshChild(tower, mesh);
			}
			if (towerClass == TowerClass.Gen_04)
			{
				Sprite(tower, "FusionSprite", 1);
			}
			return tower;
		}

		string[] parts = IsOneMeshTower(towerClass) ? TowerMeshes1 : TowerMeshes2;
		switch (towerClass)
		{
		case TowerClass.Weapon_08: case TowerClass.Weapon_10: case TowerClass.Weapon_12: case TowerClass.Weapon_13:
		case TowerClass.Weapon_14: case TowerClass.Weapon_22:
			parts = TowerMeshes3;
			break;
		}
		foreach (string part in parts)
		{
			string[] names = part.Split('/');
			if (names.Length == 1)
			{
				MeshChild(tower, part).transform.localPosition = new Vector3(0f, part == "Turret" ? 1.5f : 0.5f, 0f);
			}
			else
			{
				GameObject turret = Obj(names[0], tower);
				turret.transform.localPosition = new Vector3(0f, 1.5f, 0f);
				MeshChild(turret, names[1]);
			}
		}
		// The lobbing towers shoot from a fire point.
		if (towerClass == TowerClass.Weapon_21 || towerClass == TowerClass.Weapon_29)
		{
			Obj("FirePoint", tower).transform.localPosition = new Vector3(0f, 2.5f, 0f);
		}
		return tower;
	}

	/// <summary>Lobbed projectile: animation 0 flies (looping), 1 explodes; its two sounds.</summary>
	private static GameObject ProjectilePrefab<T>(string name) where T : ProjectileBase
	{
		GameObject shot = ShotPrefab<T>(name);
		shot.GetComponent<T>().DamageRange = 3f;
		Add<AudioSource>(shot, "AudioShoot");
		Add<AudioSource>(shot, "AudioExplode");
		return shot;
	}

	/// <summary>Bullet or sonic ring: animation 0 flies (looping), 1 hits.</summary>
	private static GameObject ShotPrefab<T>(string name) where T : MonoBehaviour
	{
		GameObject shot = Prefab(name);
		shot.AddComponent<T>();
		Looping(shot.AddComponent<PackedSprite>(), 2);
		return shot;
	}

	private static void BuildEnemyControl()
	{
		GameObject root = Obj("EnemyControl");
		EnemyControl enemies = root.AddComponent<EnemyControl>();
		for (int i = 0; i < enemies.EnemyPrefabs.Length; ++i)
		{
			string script = "Enemy0" + (i + 1);
			GameObject enemy = Prefab(script);
			enemy.AddComponent(typeof(EnemyBase).Assembly.GetType(script));
			Clips(Add<Animation>(enemy, "Model"), "walk", i == 0 ? "attack_1" : "attack");
			Add<AudioSource>(enemy, "SoundAttack");
			enemies.EnemyPrefabs[i] = enemy;
		}

		enemies.CollectablePrefab = Prefab("Collectable");
		enemies.CollectablePrefab.tag = "Collectable";
		enemies.CollectablePrefab.AddComponent<Collectable>();
		enemies.CollectablePrefab.AddComponent<SphereCollider>().radius = 1.5f;
		MeshChild(enemies.CollectablePrefab, "CollectableMesh");

		enemies.EnemyPathTrailPrefab = Prefab("PathSpot");
		Sprite(enemies.EnemyPathTrailPrefab, "SpotSprite", 2, 4);

		enemies.EnemyEntryPortalPrefab = Prefab("EntryPortal");
		PackedSprite portal = Sprite(enemies.EnemyEntryPortalPrefab, "PortalSprite", 4, 3);
		portal.animations[1].loopCycles = -1;

		enemies.EnemyVaporizePrefab = Prefab("Vaporize");
		enemies.EnemyVaporizePrefab.AddComponent<Vaporize>();
		enemies.EnemyVaporizePrefab.AddComponent<AudioSource>();
		MeshChild(enemies.EnemyVaporizePrefab, "VaporizeMesh");

		enemies.EnemyHaloPrefab = Prefab("Halo");
		Looping(enemies.EnemyHaloPrefab.AddComponent<PackedSprite>(), 1);

		// One gate per path (maps have up to three); they only place the portal, which is not drawn.
		enemies.EnemyGates = new GameObject[3];
		for (int i = 0; i < enemies.EnemyGates.Length; ++i)
		{
			enemies.EnemyGates[i] = Obj("EnemyGate" + i, root);
		}
	}

	private static GameObject BatteryPrefab()
	{
		GameObject battery = Prefab("MainBattery");
		battery.AddComponent<BatteryBehaviour>();
		battery.AddComponent<AudioSource>();
		MeshChild(battery, "EnergyShieldHigh");
		MeshChild(battery, "EnergyShieldModerate");
		MeshChild(battery, "EnergyShieldLow");
		Animation body = Add<Animation>(battery, "BatteryMesh");
		Clips(body, "high", "moderate", "weak", "die");
		MeshChild(body.gameObject, "battery_base004");
		MeshChild(body.gameObject, "battery_storage004");
		return battery;
	}
	#endregion

	#region GUI
	private static void BuildGui()
	{
		GameObject guiCamera = Obj("GuiCamera");
		guiCamera.transform.position = GuiOrigin + new Vector3(0f, 0f, -100f);
		Camera camera = guiCamera.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2f;

		GameObject root = Obj("GuiControl");
		root.transform.position = GuiOrigin;
		GuiControl gui = root.AddComponent<GuiControl>();
		gui.GuiCamera = camera;

		float left = -Screen.width / 2f, bottom = -Screen.height / 2f;
		GameObject controls = Obj("StaticControls", root);
		// The tower buttons stack up from the bottom-left corner.
		At(Obj("UI_Towerbuttons", controls), left, bottom);
		GameObject texts = Obj("UI_DynamicText", controls);
		Text(texts, "TxtResources");
		Text(texts, "TxtCollectables");
		GameObject waves = Obj("UI_EnemyWaves", controls);
		Bar(waves, "ProgressWave");
		Button(waves, "FastforwardBtn", gui, "OnSelectFastforwardBtn");
		Sprite(waves, "FastforwardAnim", 4);
		gui.PauseButton = Button(controls, "PauseButton", gui, "OnSelectPauseBtn");
		Text(root, "Fps");

		gui.LoadingWindow = Obj("LoadingWindow", root);
		gui.LoadingWindow.active = false;

		gui.HudTowerButton = TowerIcon<TowerIconHud>(Prefab("HudTowerButton")).gameObject;
		PackedSprite recharge = Sprite(gui.HudTowerButton, "Recharge", 20);
		recharge.animations[0].name = "AnimRecharge";
		gui.UnlockTowerIcon = TowerIcon<TowerIconUnlocked>(Prefab("UnlockTowerIcon")).gameObject;
		gui.WaveProgressCursor = Prefab("WaveProgressCursor");

		GameObject sub = Obj("SubPanels", root);
		gui.SubPanelManager = sub.AddComponent<UIPanelManager>();

		// Tower options on the right of the screen, upgrade buttons inside the back panel.
		gui.WeaponOptions = OptionsPanel<WeaponOptions>(sub, "Panel_WeaponOptions", gui, -left - 55f);
		GameObject w = gui.WeaponOptions.gameObject;
		Bar(w, "LevelAttack");
		Bar(w, "LevelRange");
		Bar(w, "LevelRate");
		Text(w, "TxtFireClass");
		UpgradeButton(w, "BtnUpgradeAttack", 0, -30f);
		UpgradeButton(w, "BtnUpgradeRange", 2, 30f);

		gui.GeneratorOptions = OptionsPanel<GeneratorOptions>(sub, "Panel_GeneratorOptions", gui, -left - 55f);
		Bar(gui.GeneratorOptions.gameObject, "LevelOutput");
		UpgradeButton(gui.GeneratorOptions.gameObject, "BtnUpgradeOutput", 4, 0f);

		GameObject pause = HiddenPanel(sub, "Panel_GamePause").gameObject;
		Button(pause, "BtnResume", gui, "OnSelectResumeBtn");
		Button(pause, "BtnMainMenu", gui, "OnSelectMainMenuBtnInPause");

		gui.PanelGameWon = HiddenPanel(sub, "PanelGameWon");
		GameObject won = gui.PanelGameWon.gameObject;
		Button(won, "BtnNextLevel", gui, "OnSelectNextLevelBtn");
		Button(won, "BtnRestart", gui, "OnSelectRestartBtn");
		Button(won, "BtnMainMenu", gui, "OnSelectMainMenuBtn");
		Obj("IconAnchor", won);
		Obj("LblUnlocked", won);
		// No purchase code exists: the buy button is only shown or hidden.
		Add<UIButton>(won, "BtnBuyFullGame");

		gui.PanelGameLost = HiddenPanel(sub, "PanelGameLost");
		Button(gui.PanelGameLost.gameObject, "BtnRestart", gui, "OnSelectRestartBtn");
		Button(gui.PanelGameLost.gameObject, "BtnMainMenu", gui, "OnSelectMainMenuBtn");
	}

	/// <summary>
	/// A hidden tower options panel at x (its back panel's area takes taps from the globe), with
	/// the options script, the children TowerOptionBase looks up and the recycle button.
	/// </summary>
	private static T OptionsPanel<T>(GameObject parent, string name, GuiControl gui, float x) where T : TowerOptionBase
	{
		UIPanel panel = HiddenPanel(parent, name);
		At(panel.gameObject, x, 20f);
		T options = Add<T>(panel.gameObject, "Options");
		Text(options.gameObject, "TxtCost");
		Text(options.gameObject, "TxtRecycle");
		Sprite(options.gameObject, "BackPanel", 1).SetSize(110f, 220f);
		Button(panel.gameObject, "BtnRecycle", gui, "OnSelectRecycleBtn");
		return options;
	}

	/// <summary>An upgrade button: its icon's animations level1 and level1 + 1 (frame 0 enabled, 1 disabled).</summary>
	private static void UpgradeButton(GameObject parent, string name, int level1, float x)
	{
		TowerUpgradeBtn upgrade = Add<TowerUpgradeBtn>(parent, name);
		At(upgrade.gameObject, x, -50f);
		upgrade.IndexLevel1 = level1;
		upgrade.IndexLevel2 = level1 + 1;
		Sprite(upgrade.gameObject, "Icon", 2, 6);
		Button(upgrade.gameObject, "Button", upgrade, "OnButtonSelect").SetSize(40f, 40f);
		Text(upgrade.gameObject, "TxtValue");
	}

	/// <summary>A panel that starts hidden: its own object inactive, its children active.</summary>
	private static UIPanel HiddenPanel(GameObject parent, string name)
	{
		UIPanel panel = Panel(parent, name);
		panel.gameObject.active = false;
		return panel;
	}

	private static void BuildTutorial()
	{
		GameObject root = Obj("TutorialOverlay");
		TutorialOverlay tutorial = root.AddComponent<TutorialOverlay>();
		GameObject panel = HiddenPanel(root, "Panel_Tutorial").gameObject;
		Text(panel, "TxtHint");
		Button(panel, "BtnBack", tutorial, "OnSelectBackBtn");
		// As the scenes of the first campaign maps set them, a topic a map (seconds after the previous
		// hint); every other map keeps them off (-1).
		switch (GameManager.GetSingleton().CurrentMapId)
		{
		case 0:
			tutorial.HintNavigation = 1f;
			tutorial.HintTowerPlacement = 1f;
			tutorial.HintMoreTowerPlacement = 1f;
			break;
		case 1:
			tutorial.HintTowerStatDisplay = 1f;
			tutorial.HintWaveTimeline = 1f;
			tutorial.HintWaveFastForward = 1f;
			tutorial.HintGeneratorPlacement = 1f;
			tutorial.HintGeneratorBehavior = 1f;
			break;
		case 2:
			tutorial.HintCollectCollectable = 1f;
			tutorial.HintEnemyImmunity = 1f;
			tutorial.HintTowerUpgrade = 1f;
			break;
		}
	}
	#endregion

	#region look
	/// <summary>
	/// For the host's look in a running level: the screen points (to tap) of the free towerable
	/// tiles, the towers, the enemies and the collectables, and the battery level.
	/// </summary>
	public static string Look()
	{
		StringBuilder s = new StringBuilder();
		if (!EarthControl.GetSingleton().IsIntialized())
		{
			return string.Empty;
		}
		foreach (HexagonMap.HexaCell cell in MapLoader.GetSingleton().GetTowerables())
		{
			HexagonMap.HexagonRegion region;
			if (EarthControl.GetSingleton().GetHexagonRegionByCell(cell, out region) && region.IsTowerable)
			{
				s.Append("tile " + cell.Latitude + "," + cell.Longitude + ScreenAt(region.Center));
			}
		}
		foreach (TowerBase tower in UnityEngine.Object.FindObjectsOfType(typeof(TowerBase)))
		{
			if (tower.gameObject.active)
			{
				s.Append("tower " + tower.TowerClass + " " + tower.TowerUpgrade + " on " + tower.Cell.Latitude + "," + tower.Cell.Longitude + ScreenAt(tower.Position));
			}
		}
		foreach (IEnemy enemy in EnemyControl.GetSingleton().GetActiveEnemyList())
		{
			EnemyBase body = enemy.GameObj.GetComponent<EnemyBase>();
			s.Append("enemy " + enemy.GameObj.name.Replace("(Clone)", "") + " life " + body.Life.ToString("0.0") + " " + body.ActionState + ScreenAt(enemy.Position));
		}
		foreach (Collectable collectable in UnityEngine.Object.FindObjectsOfType(typeof(Collectable)))
		{
			if (collectable.gameObject.active)
			{
				s.Append("collectable" + ScreenAt(collectable.transform.position));
			}
		}
		ResourceControl.GetSingleton().PrepareToSave();
		s.Append("battery " + ResourceControl.GetSingleton().SavedBatteryLevel + "\n");
		return s.ToString();
	}

	private static string ScreenAt(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y) + "\n";
	}
	#endregion

	#region helpers
	private static GameObject At(GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>Gives a sprite anims blank animations of four frames; the first one loops.</summary>
	private static void Looping(PackedSprite sprite, int anims)
	{
		Frames(sprite, 4, anims);
		sprite.animations[0].loopCycles = -1;
	}

	private static void Clips(Animation animation, params string[] names)
	{
		foreach (string name in names)
		{
			animation.AddClip(new AnimationClip(), name);
		}
	}
	#endregion
}
