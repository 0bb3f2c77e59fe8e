using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-level jobs, played through the host's scenes and input (taps, drags, keys, button presses).
/// Campaign maps: 0 has Gen_01 and Weapon_01, 100 resources, one wave of three or four Enemy01 on
/// path 0 (cells (9,0) to (2,0)) after 10 s, two of them carrying a collectable; 2 has four towers
/// and three waves; both show tutorial hints at their start; 3 has its first wave after 20 s.
/// </summary>
public class LevelTests
{
	#region helpers
	/// <summary>A fresh run at that campaign map, from the main menu.</summary>
	private static void Boot(int campaignMap)
	{
		FreshRun.Start();
		LevelProgress.GetSingleton().SetNextCampaignMapId(campaignMap);
		Commands.Boot();
	}

	/// <summary>Opens the campaign from the main menu, at that map.</summary>
	private static void OpenCampaign(int map)
	{
		Boot(map);
		Run("press Menu0Manager/PanelPlayMode/BtnCampaign");
		Assert.True(RunUntil(() => EngineHost.LoadedSceneName == "Level", 5f));
		EngineHost.Step();
		Assert.Equal(LevelMapInfo.GetSingleton().GetMapForMapId(map), GameManager.GetSingleton().MapFile);
	}

	/// <summary>Plays the campaign at that map, dismissing the tutorial's hints as they come.</summary>
	private static void StartCampaign(int map = 0)
	{
		OpenCampaign(map);
		while (TutorialOverlay.GetSingleton().TimeDelay > 0f)
		{
			Assert.True(RunUntil(() => IsShowing(Tutorial), 2f));
			Run("press " + Tutorial + "/BtnBack");
		}
	}

	private const string Tutorial = "TutorialOverlay/Panel_Tutorial";

	private static void Run(string line)
	{
		Assert.Equal(string.Empty, Commands.Execute(line));
	}

	private static string Num(float f)
	{
		return f.ToString(CultureInfo.InvariantCulture);
	}

	private static Vector3 ScreenOf(int latitude, int longitude)
	{
		HexagonMap.HexagonRegion region;
		Assert.True(EarthControl.GetSingleton().GetHexagonRegionByCell(new HexagonMap.HexaCell(latitude, longitude), out region));
		return Camera.main.WorldToScreenPoint(region.Center);
	}

	private static void Tap(Vector3 screen)
	{
		Run("tap " + Num(screen.x) + " " + Num(screen.y));
	}

	private static Vector3 WorldOf(int latitude, int longitude)
	{
		Vector3 position;
		EarthControl.GetSingleton().GetPositionByCell(new HexagonMap.HexaCell(latitude, longitude), out position);
		return position;
	}

	private static HexagonMap.RegionType RegionType(int latitude, int longitude)
	{
		HexagonMap.HexagonRegion region;
		EarthControl.GetSingleton().GetHexagonRegionByCell(new HexagonMap.HexaCell(latitude, longitude), out region);
		return region.GetRegionType();
	}

	private static TowerIconHud HudButton(int index)
	{
		foreach (TowerIconHud hud in UnityEngine.Object.FindObjectsOfType(typeof(TowerIconHud)))
			if (hud.IconIndex == index)
				return hud;
		return null;
	}

	/// <summary>Presses HUD tower button index (stacked from the last one up), then taps the tile.</summary>
	private static void PlaceTower(int index, int latitude, int longitude)
	{
		Run("press GuiControl/StaticControls/UI_Towerbuttons/#" + (HudButtonCount() - 1 - index) + "/Button");
		Tap(ScreenOf(latitude, longitude));
	}

	private static int HudButtonCount()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(TowerIconHud)).Length;
	}

	private static ITower TowerOn(int latitude, int longitude)
	{
		foreach (TowerBase tower in UnityEngine.Object.FindObjectsOfType(typeof(TowerBase)))
			if (tower.gameObject.active && tower.Cell.Latitude == latitude && tower.Cell.Longitude == longitude)
				return tower;
		return null;
	}

	private static uint Resources
	{
		get { return ResourceControl.GetSingleton().ResourceCount; }
	}

	private static float WaveProgress
	{
		get { return Commands.Find("GuiControl/StaticControls/UI_EnemyWaves/ProgressWave").GetComponent<UIProgressBar>().Value; }
	}

	private static int EnemyCount
	{
		get { return EnemyControl.GetSingleton().GetActiveEnemyList().Count; }
	}

	private static bool IsShowing(string path)
	{
		return Commands.Find(path).GetComponent<UIPanelBase>().IsShowing;
	}

	/// <summary>Steps until the condition holds, at most that many seconds.</summary>
	private static bool RunUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0f; t < seconds; t += EngineHost.FrameStep)
		{
			if (condition())
				return true;
			EngineHost.Step();
		}
		return condition();
	}

	/// <summary>Pauses, saves through Main Menu and loads the save again.</summary>
	private static void SaveThenLoadSaved()
	{
		Run("press GuiControl/StaticControls/PauseButton");
		Run("press GuiControl/SubPanels/Panel_GamePause/BtnMainMenu");
		Run("press Menu0Manager/PanelPlayMode/BtnLoadSaved");
	}

	/// <summary>Three Weapon_01 around the battery, one every recharge.</summary>
	private static void GuardBattery()
	{
		PlaceTower(1, 2, 1);
		Run("wait 3.1");
		PlaceTower(1, 2, 11);
		Run("wait 3.1");
		PlaceTower(1, 3, 1);
	}
	#endregion

	[Fact]
	public void LevelStartsWithMapResourcesTowerButtonsAndWaveCursors()
	{
		StartCampaign(2);

		Assert.Equal("110", Commands.Find("GuiControl/StaticControls/UI_DynamicText/TxtResources").GetComponent<SpriteText>().Text);
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType(typeof(TowerIconHud)).Length);
		Assert.Equal(TowerClass.Weapon_04, HudButton(3).Class);
		int cursors = 0;
		foreach (Transform child in Commands.Find("GuiControl/StaticControls/UI_EnemyWaves").transform)
			if (child.name.StartsWith("WaveProgressCursor"))
				cursors++;
		Assert.Equal(3, cursors);
	}

	[Fact]
	public void TowerGoesOnlyOnTowerableTileCostingItsPriceAndRecharging()
	{
		StartCampaign();

		PlaceTower(1, 3, 1);
		Assert.Equal(HexagonMap.RegionType.Towered, RegionType(3, 1));
		Assert.Equal(TowerClass.Weapon_01, TowerOn(3, 1).TowerClass);
		Assert.Equal(80u, Resources);
		Assert.True(HudButton(1).IsRecharging);

		PlaceTower(0, 3, 0);
		Assert.Equal(HexagonMap.RegionType.EnemyPath, RegionType(3, 0));
		Assert.Equal(80u, Resources);
		Assert.False(HudButton(0).IsRecharging);

		// The recharge ends and the button can be used again.
		Run("wait 3.5");
		Assert.False(HudButton(1).IsRecharging);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, HudButton(1).transform.FindChild("Button").GetComponent<UIButton>().controlState);
	}

	[Fact]
	public void GeneratorAddsItsOutputEveryFiveSeconds()
	{
		StartCampaign();
		PlaceTower(0, 2, 1);
		Assert.Equal(80u + 3u, Resources);

		Run("wait 5");
		Assert.Equal(80u + 6u, Resources);
		Assert.Equal("86", Commands.Find("GuiControl/StaticControls/UI_DynamicText/TxtResources").GetComponent<SpriteText>().Text);

		// Upgraded to output 4, it pays 4 from the next payout on.
		Tap(ScreenOf(2, 1));
		Run("press GuiControl/SubPanels/Panel_GeneratorOptions/Options/BtnUpgradeOutput/Button");
		Assert.Equal(86u - 30u, Resources);
		Run("wait 5");
		Assert.Equal(56u + 4u, Resources);

		// Saved and loaded, the upgrade is restored with its output.
		SaveThenLoadSaved();
		Assert.True(RunUntil(() => IsShowing(Tutorial), 2f));
		Run("press " + Tutorial + "/BtnBack");
		uint loaded = Resources;
		Run("wait 5");
		Assert.Equal(loaded + 4u, Resources);
	}

	[Fact]
	public void WaveSpawnsAfterItsDelayAndEnemiesWalkThePath()
	{
		StartCampaign(3);
		Run("wait 19");
		Assert.Equal(0, EnemyCount);

		Assert.True(RunUntil(() => EnemyCount > 0, 2f));
		IEnemy enemy = EnemyControl.GetSingleton().GetActiveEnemyList()[0];
		Vector3 start = enemy.Position;
		Assert.True(Vector3.Distance(start, WorldOf(9, 0)) < 2f);

		Run("wait 2");
		Assert.True(Vector3.Distance(enemy.Position, WorldOf(2, 0)) < Vector3.Distance(start, WorldOf(2, 0)) - 1f);
	}

	[Fact]
	public void WeaponKillsEnemyThatVaporizesAndDropsACollectableThatATapCollects()
	{
		StartCampaign();
		GuardBattery();

		bool vaporized = false;
		Collectable dropped = null;
		Assert.True(RunUntil(() =>
		{
			foreach (Vaporize v in UnityEngine.Object.FindObjectsOfType(typeof(Vaporize)))
				vaporized |= v.gameObject.active;
			foreach (Collectable c in UnityEngine.Object.FindObjectsOfType(typeof(Collectable)))
				if (c.gameObject.active)
					dropped = c;
			return dropped != null;
		}, 30f));
		Assert.True(vaporized);

		Run("wait 1");
		Tap(Camera.main.WorldToScreenPoint(dropped.transform.position));
		Assert.False(dropped.gameObject.active);
		Assert.Equal(50u, ResourceControl.GetSingleton().CollectablesValue);
	}

	[Fact]
	public void EnemiesAtTheBatteryDrainItAndTheLevelIsLostThenRestartReloadsTheMap()
	{
		StartCampaign();
		Assert.True(RunUntil(() => EnemyCount > 0 && !ResourceControl.GetSingleton().IsBatteryUntouched, 60f));
		Assert.False(IsShowing("GuiControl/SubPanels/PanelGameLost"));

		Assert.True(RunUntil(() => IsShowing("GuiControl/SubPanels/PanelGameLost"), 30f));
		Assert.True(LevelManager.GetSingleton().IsPaused);
		Assert.Equal(0, LevelProgress.GetSingleton().NextCampaignMap);
		// The lost level cannot be paused and played on.
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Commands.Find("GuiControl/StaticControls/PauseButton").GetComponent<UIButton>().controlState);

		Run("press GuiControl/SubPanels/PanelGameLost/BtnRestart");
		Run("wait 0.2");
		Assert.Equal("Map00", GameManager.GetSingleton().MapFile);
		Assert.Equal(100u, Resources);
		Assert.Equal(0, EnemyCount);
		Assert.False(LevelManager.GetSingleton().IsPaused);
	}

	[Fact]
	public void ClearingTheLastWaveWinsSavingProgressUnlocksAndPointsThenNextLevelLoadsMap01()
	{
		StartCampaign();
		GuardBattery();
		Assert.True(RunUntil(() => IsShowing("GuiControl/SubPanels/PanelGameWon"), 60f));

		// What the win saved, read back from the data folder.
		LevelProgress.GetSingleton().LoadProgressData();
		Assert.Equal(1, LevelProgress.GetSingleton().NextCampaignMap);
		TowerAvailability.GetSingleton().LoadTowerData();
		Assert.Equal(TowerState.Unlocked, TowerAvailability.GetSingleton().GetTowerState(TowerClass.Gen_03));
		Assert.Equal(ResourceControl.GetSingleton().CollectablesValue, LevelProgress.GetSingleton().TotalCollectables);

		Run("press GuiControl/SubPanels/PanelGameWon/BtnNextLevel");
		Run("wait 0.2");
		Assert.Equal("Map01", GameManager.GetSingleton().MapFile);
		Assert.Equal(1, GameManager.GetSingleton().CurrentMapId);
		Assert.Equal(3, HudButtonCount());
	}

	[Fact]
	public void LastWaveKilledWhileItsLastDelayStillRunsWinsToo()
	{
		StartCampaign();
		// Each enemy is hit dead as it spawns, so the last one is gone within its own 2-3.5 s delay.
		Assert.True(RunUntil(() =>
		{
			foreach (IEnemy enemy in EnemyControl.GetSingleton().GetActiveEnemyList())
				enemy.DamageEnemy(100f, FireClass.Laser);
			return IsShowing("GuiControl/SubPanels/PanelGameWon");
		}, 40f));
		LevelProgress.GetSingleton().LoadProgressData();
		Assert.Equal(1, LevelProgress.GetSingleton().NextCampaignMap);
	}

	[Fact]
	public void SlowedEnemyKilledGivesItsHaloBackOnce()
	{
		StartCampaign();
		Assert.True(RunUntil(() => EnemyCount >= 3, 30f));
		IEnemy[] enemies = EnemyControl.GetSingleton().GetActiveEnemyList().ToArray();
		// Three slows take the three pooled halos; the first enemy dies wearing its halo and the
		// slows of the two others run out.
		enemies[0].DamageEnemy(60f, FireClass.Immobilize);
		enemies[1].DamageEnemy(1f, FireClass.Immobilize);
		enemies[2].DamageEnemy(1f, FireClass.Immobilize);
		enemies[0].DamageEnemy(100f, FireClass.Laser);
		Run("wait 1.5");

		// Slowed again, each of the two wears a halo of its own.
		enemies[1].DamageEnemy(60f, FireClass.Immobilize);
		enemies[2].DamageEnemy(60f, FireClass.Immobilize);
		int halos = 0;
		foreach (PackedSprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(PackedSprite)))
			if (sprite.gameObject.active && sprite.name == "Halo(Clone)")
				halos++;
		Assert.Equal(2, halos);
	}

	[Fact]
	public void TappingATowerOpensItsOptionsWhereUpgradeAndRecycleWork()
	{
		StartCampaign();
		PlaceTower(1, 3, 1);
		Run("wait 0.5");
		Tap(ScreenOf(3, 1));
		Assert.True(IsShowing("GuiControl/SubPanels/Panel_WeaponOptions"));

		Run("press GuiControl/SubPanels/Panel_WeaponOptions/Options/BtnUpgradeAttack/Button");
		Assert.Equal(80u - 30u, Resources);
		Assert.Equal(TowerUpgrade.Attack_Level1, TowerOn(3, 1).TowerUpgrade);
		Assert.Equal(4f / TowerProperties.GetSingleton().MaximumAttack, TowerOn(3, 1).WeaponAttackNormalized);

		// The next attack level charges what its own button shows, not the range button's cost.
		Assert.Equal("35", Commands.Find("GuiControl/SubPanels/Panel_WeaponOptions/Options/BtnUpgradeAttack/TxtValue").GetComponent<SpriteText>().Text);
		Run("press GuiControl/SubPanels/Panel_WeaponOptions/Options/BtnUpgradeAttack/Button");
		Assert.Equal(50u - 35u, Resources);

		Run("press GuiControl/SubPanels/Panel_WeaponOptions/BtnRecycle");
		Assert.Equal(15u + 3u, Resources);
		Assert.Equal(HexagonMap.RegionType.Towerable, RegionType(3, 1));
		Assert.Null(TowerOn(3, 1));
		Assert.False(IsShowing("GuiControl/SubPanels/Panel_WeaponOptions"));
	}

	[Fact]
	public void TutorialHintPausesTheLevelUntilBackThenTheNextFollows()
	{
		OpenCampaign(0);
		Assert.True(RunUntil(() => IsShowing(Tutorial), 2f));
		Assert.StartsWith("Drag on the screen", Commands.Find(Tutorial + "/TxtHint").GetComponent<SpriteText>().Text);
		Assert.True(LevelManager.GetSingleton().IsPaused);

		Run("press " + Tutorial + "/BtnBack");
		Assert.False(IsShowing(Tutorial));
		Assert.False(LevelManager.GetSingleton().IsPaused);
		Assert.True(RunUntil(() => IsShowing(Tutorial), 1f));
		Assert.StartsWith("Hit the weapon tower button", Commands.Find(Tutorial + "/TxtHint").GetComponent<SpriteText>().Text);
	}

	[Fact]
	public void FastForwardSpeedsTimeUntilTheNextWave()
	{
		StartCampaign();
		Run("press GuiControl/StaticControls/UI_EnemyWaves/FastforwardBtn");
		Assert.Equal(3f, Time.timeScale);

		// At 3x the wave's portal (3 s before its 10 s delay) opens after about 2.3 s.
		Run("wait 2.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Commands.Find("GuiControl/StaticControls/UI_EnemyWaves/FastforwardBtn").GetComponent<UIButton>().controlState);
	}

	[Fact]
	public void PauseFreezesEnemiesAndResumeContinues()
	{
		StartCampaign();
		Assert.True(RunUntil(() => EnemyCount > 0, 12f));
		Run("wait 0.5");
		IEnemy enemy = EnemyControl.GetSingleton().GetActiveEnemyList()[0];

		Run("press GuiControl/StaticControls/PauseButton");
		Assert.True(IsShowing("GuiControl/SubPanels/Panel_GamePause"));
		Vector3 paused = enemy.Position;
		Run("wait 2");
		Assert.Equal(paused, enemy.Position);

		Run("press GuiControl/SubPanels/Panel_GamePause/BtnResume");
		Run("wait 0.5");
		Assert.NotEqual(paused, enemy.Position);
		Assert.False(IsShowing("GuiControl/SubPanels/Panel_GamePause"));

		Run("key escape");
		Assert.True(LevelManager.GetSingleton().IsPaused);
		Assert.True(IsShowing("GuiControl/SubPanels/Panel_GamePause"));
	}

	[Fact]
	public void DraggingRotatesTheCamera()
	{
		StartCampaign();
		Transform pivot = GameObject.Find("_CameraPivot").transform;
		Run("drag 240 160 340 160");
		Run("wait 2");
		Assert.True(Vector3.Angle(Vector3.up, pivot.rotation * Vector3.up) > 5f);
	}

	[Fact]
	public void SaveAndQuitThenLoadSavedRestoresTheLevel()
	{
		StartCampaign(2);
		PlaceTower(1, 5, 1);
		Run("wait 0.5");
		Tap(ScreenOf(5, 1));
		Run("press GuiControl/SubPanels/Panel_WeaponOptions/Options/BtnUpgradeAttack/Button");
		Assert.True(RunUntil(() => EnemyCount > 0 && !ResourceControl.GetSingleton().IsBatteryUntouched, 60f));
		Run("press GuiControl/StaticControls/PauseButton");
		Vector3 enemyAt = EnemyControl.GetSingleton().GetActiveEnemyList()[0].Position;
		int enemies = EnemyCount;
		uint resources = Resources;
		float wave = WaveProgress;

		Run("press GuiControl/SubPanels/Panel_GamePause/BtnMainMenu");
		Assert.Equal("MainMenu", EngineHost.LoadedSceneName);
		// Loaded by a new run, which knows nothing of the map played before.
		FreshRun.Start(Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH"));
		Commands.Boot();
		// Pressed without the host's settling time, to find the enemies where they were saved.
		Commands.Find("Menu0Manager/PanelPlayMode/BtnLoadSaved").GetComponent<UIButton>().Press();
		Assert.True(RunUntil(() => EngineHost.LoadedSceneName == "Level", 5f));
		EngineHost.Step();

		Assert.Equal(2, GameManager.GetSingleton().CurrentMapId);
		Assert.Equal(TowerClass.Weapon_02, TowerOn(5, 1).TowerClass);
		Assert.Equal(4f / TowerProperties.GetSingleton().MaximumAttack, TowerOn(5, 1).WeaponAttackNormalized);
		Assert.Equal(HexagonMap.RegionType.Towered, RegionType(5, 1));
		Assert.Equal(resources, Resources);
		Assert.Equal(enemies, EnemyCount);
		Assert.Equal(wave, WaveProgress, 0.01f);
		Assert.True(Vector3.Distance(enemyAt, EnemyControl.GetSingleton().GetActiveEnemyList()[0].Position) < 0.5f);
		Assert.False(ResourceControl.GetSingleton().IsBatteryUntouched);
		Assert.Equal(4, HudButtonCount());
	}

	[Fact]
	public void EnemiesOnTwoPathsAreLoadedOnTheirOwnPaths()
	{
		// Map 13 has four tower slots; its first wave sends one enemy on path 0, then others on path 1.
		Boot(13);
		Run("press Menu0Manager/PanelPlayMode/BtnCampaign");
		Assert.True(RunUntil(() => EngineHost.LoadedSceneName == "Customize", 5f));
		Run("press Menu1Manager/PanelOverview/BtnNext");
		foreach (string cell in new string[] { "#0/Column1", "#1/Column1", "#1/Column2", "#1/Column3" })
			Run("press Menu1Manager/PanelTowerSelect/ListTowers/" + cell + "/Button");
		Run("press Menu1Manager/PanelTowerSelect/BtnPlay");
		Assert.True(RunUntil(() => EnemyCount == 3, 40f));
		Run("press GuiControl/StaticControls/PauseButton");
		List<Vector3> saved = EnemyControl.GetSingleton().GetActiveEnemyList().ConvertAll(enemy => enemy.Position);
		Assert.Contains(EnemyControl.GetSingleton().GetActiveEnemyList(), enemy => ((EnemyBase)enemy).PathIndex == 1);

		Run("press GuiControl/SubPanels/Panel_GamePause/BtnMainMenu");
		Commands.Find("Menu0Manager/PanelPlayMode/BtnLoadSaved").GetComponent<UIButton>().Press();
		Assert.True(RunUntil(() => EngineHost.LoadedSceneName == "Level", 5f));
		// Pressed without the host's settling time, a tenth of a second on from where they were saved.
		Run("wait 0.1");
		for (int i = 0; i < saved.Count; i++)
			Assert.True(Vector3.Distance(saved[i], EnemyControl.GetSingleton().GetActiveEnemyList()[i].Position) < 0.5f);
	}

	[Fact]
	public void GameSavedInTheLastDelayWithNoEnemyLeftIsWonOnceLoaded()
	{
		StartCampaign();
		// Each enemy is hit dead as it spawns and the game saved and loaded; the save after the
		// last one falls in that member's own 2-3.5 s delay, with nothing left to spawn.
		const string won = "GuiControl/SubPanels/PanelGameWon";
		for (int kills = 0; RunUntil(() => EnemyCount > 0 || IsShowing(won), 20f) && !IsShowing(won); kills++)
		{
			Assert.True(kills < 4);
			foreach (IEnemy enemy in EnemyControl.GetSingleton().GetActiveEnemyList().ToArray())
				enemy.DamageEnemy(100f, FireClass.Laser);
			Assert.True(RunUntil(() => EnemyCount == 0, 1f));
			SaveThenLoadSaved();
			// The last hint comes back with the loaded game.
			Assert.True(RunUntil(() => IsShowing(Tutorial), 2f));
			Run("press " + Tutorial + "/BtnBack");
		}
		Assert.True(IsShowing(won));
		LevelProgress.GetSingleton().LoadProgressData();
		Assert.Equal(1, LevelProgress.GetSingleton().NextCampaignMap);
	}

	[Fact]
	public void BatterySavedLowComesBackWithoutShieldsAndShowingItsFrame()
	{
		StartCampaign();
		// Eight hits take the battery of strength 12 past every shield, to its second frame.
		for (int i = 0; i < 8; i++)
			ResourceControl.GetSingleton().DamageBattery();
		SaveThenLoadSaved();
		Assert.True(RunUntil(() => IsShowing(Tutorial), 2f));

		Transform battery = null;
		foreach (BatteryBehaviour b in UnityEngine.Object.FindObjectsOfType(typeof(BatteryBehaviour)))
			if (b.gameObject.active)
				battery = b.transform;
		foreach (string shield in new string[] { "EnergyShieldHigh", "EnergyShieldModerate", "EnergyShieldLow" })
			Assert.False(battery.FindChild(shield).gameObject.active);
		// The 2 x 2 atlas is read row by row: frame 1 is the top row's second cell.
		Vector2 corner = battery.FindChild("BatteryMesh/battery_storage004").GetComponent<MeshFilter>().mesh.uv[0];
		Assert.Equal((0.5f, 0f), (corner.x, corner.y));
	}
}
