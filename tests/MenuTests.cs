/*
 * Each test boots a fresh run into the main menu, drives it with text commands, and reads the
 * outcome back from scene objects found by path, from Commands.Look, from
 * EngineHost.LoadedSceneName and from the game's singletons. Boot must come first in every test,
 * because it sets the quick-play progress and collectable points before the menu starts. Passing
 * the folder from an earlier Boot back in keeps that run's files, which is how the save tests see
 * a saved game at the next start. A press on a disabled button still returns an empty reply but
 * changes nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu and tower customisation jobs, played through the host's scenes and input commands.
/// </summary>
public class MenuTests
{
	#region helpers
	/// <summary>
	/// Object path prefixes end in a slash so a child's name can be appended directly; TrimEnd
	/// gives the panel's own path.
	/// </summary>
	private const string Play = "Menu0Manager/PanelPlayMode/";
	private const string Select = "Menu1Manager/PanelTowerSelect/";

	/// <summary>
	/// A fresh run on that data folder (a new one if null) with that progress, then the main menu.
	/// </summary>
	private static string Boot(string folder = null, int quickplayEnd = 0, uint points = 0)
	{
		// Start returns the folder it used, and a later Boot can take that folder back to start
		// again with the same saved files.
		folder = FreshRun.Start(folder);
		LevelProgress.GetSingleton().SetQuickplayMapIdEnd(quickplayEnd);
		// Points are credited as map 0's collectables, which the Armory purchase later spends down
		// to 0.
		LevelProgress.GetSingleton().AddCollectablesForMap(0, points);
		Commands.Boot();
		return folder;
	}

	private static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			// Assert.Equal prints any non-empty reply, which carries what went wrong with the
			// command.
			Assert.Equal(string.Empty, Commands.Execute(line));
		}
	}

	private static T Get<T>(string path)
	{
		return Commands.Find(path).GetComponent<T>();
	}

	private static UIButton.CONTROL_STATE State(string path)
	{
		return Get<UIButton>(path).controlState;
	}

	private static bool SaveExists()
	{
		return SaveGameMaster.SaveGameExists("defaultProfile", 1);
	}
	#endregion

	[Fact]
	public void MainMenuOpensWithButtonsFromSavedDataAndProgress()
	{
		string folder = Boot();
		string look = Commands.Look();
		Assert.Contains("panel " + Play.TrimEnd('/'), look);
		Assert.Contains("button " + Play + "BtnLoadSaved DISABLED", look);
		// A fresh profile has neither a save nor quick-play progress, so both buttons start
		// disabled.
		Assert.Contains("button " + Play + "BtnQuickplay DISABLED", look);
		Assert.Equal(22, Get<UIScrollList>("Menu0Manager/PanelMapSelect/ListMapSelect").Count);

		// A saved game opens Load Saved only; quick play waits for progress.
		SaveGameMaster.instance.Save("defaultProfile", 1, "defaultName");
		Boot(folder);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, State(Play + "BtnLoadSaved"));
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, State(Play + "BtnQuickplay"));
	}

	[Fact]
	public void CampaignOnAFreshProfileLoadsTheLevelOfMapZero()
	{
		Boot();
		// Pressed while the menu music still fades in, it fades out from where it was.
		AudioSource music = Get<AudioSource>("AudioManager/MenuMusic");
		// The volume is read before the press, so the check can show that the fade goes down from
		// the current volume rather than rising first.
		float volume = music.volume;
		Run("press " + Play + "BtnCampaign");
		Assert.True(music.volume <= volume);
		Run("wait 1");
		Assert.Equal("Level", EngineHost.LoadedSceneName);
		Assert.Equal(0, GameManager.GetSingleton().CurrentMapId);
		Assert.True(GameManager.GetSingleton().IsCampaignPlay);
		// A fresh campaign on map 0 brings exactly these two towers, in this order.
		Assert.Equal(new List<TowerClass> { TowerClass.Gen_01, TowerClass.Weapon_01 }, GameManager.GetSingleton().SelectedTowers);
	}

	[Fact]
	public void QuickPlayRefusesALockedMapAndPlaysAnOpenOne()
	{
		Boot(null, 5);
		const string list = "Menu0Manager/PanelMapSelect/ListMapSelect";
		Run("press " + Play + "BtnQuickplay", "pick " + list + " 3");
		// Entry 3 lies beyond the quick-play progress set by Boot, so Play is disabled and the buy
		// button is offered instead.
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, State("Menu0Manager/PanelMapSelect/BtnPlay"));
		Assert.Contains("button Menu0Manager/PanelMapSelect/ButtonBuyGame", Commands.Look());
		// Pressing the disabled button still returns no error but loads no level.
		Run("press Menu0Manager/PanelMapSelect/BtnPlay");
		Assert.Equal("MainMenu", EngineHost.LoadedSceneName);
		// Back on the play-mode panel, the buy button goes with the map list.
		Run("press Menu0Manager/PanelMapSelect/BtnBack");
		Assert.DoesNotContain("ButtonBuyGame", Commands.Look());
		Run("press " + Play + "BtnQuickplay");

		Run("pick " + list + " 0");
		// Entry 0 is labelled level 1 yet starts map id 3, just as entry 1 starts map 4 in the
		// customisation tests.
		Assert.Equal("Level 1 of 22", Get<SpriteText>("Menu0Manager/PanelMapSelect/TextMapdata").Text);
		Assert.False(Commands.Find("Menu0Manager/PanelMapSelect/ButtonBuyGame").active);
		Run("press Menu0Manager/PanelMapSelect/BtnPlay", "wait 1");
		Assert.Equal("Level", EngineHost.LoadedSceneName);
		Assert.Equal(3, GameManager.GetSingleton().CurrentMapId);
		Assert.False(GameManager.GetSingleton().IsCampaignPlay);
	}

	[Fact]
	public void OverwriteWarningNoKeepsTheSaveAndYesClearsIt()
	{
		string folder = Boot();
		SaveGameMaster.instance.Save("defaultProfile", 1, "defaultName");
		Boot(folder);
		Run("press " + Play + "BtnCampaign");
		// With a save present, Campaign asks before overwriting it.
		Assert.True(Get<UIPanel>("Menu0Manager/PanelWarning").IsShowing);
		Run("press Menu0Manager/PanelWarning/BtnNo");
		Assert.True(SaveExists());
		Assert.True(Get<UIPanel>("Menu0Manager/PanelPlayMode").IsShowing);

		// Yes removes the save and loads the level at once, with no wait command needed.
		Run("press " + Play + "BtnCampaign", "press Menu0Manager/PanelWarning/BtnYes");
		Assert.False(SaveExists());
		Assert.Equal("Level", EngineHost.LoadedSceneName);
	}

	[Fact]
	public void ArmoryBuysAnUnlockedTowerOnlyWithEnoughPoints()
	{
		// The price is read first so that Boot credits exactly that much, which the purchase
		// spends down to 0.
		uint price = TowerProperties.GetSingleton().GetMarketPrice(TowerClass.Gen_02);
		Boot(null, 2, price);
		const string armory = "Menu0Manager/PanelArmory/Armory/";
		// List entries follow tower class values, so entry 1 is Gen_02, as the Weapon_06 pick
		// below also relies on.
		Run("press " + Play + "BtnAlmanac", "press Menu0Manager/PanelAlmanac/BtnArmory", "pick " + armory + "ListTowerSelect 1");
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, State(armory + "BtnBuy"));
		Run("press " + armory + "BtnBuy");
		Assert.Equal(TowerState.Sold, TowerAvailability.GetSingleton().GetTowerState(TowerClass.Gen_02));
		Assert.Equal("0", Get<SpriteText>(armory + "TextCollectables").Text);

		// Weapon_06 is unlocked too, but nothing is left to pay for it.
		Assert.Equal(TowerState.Unlocked, TowerAvailability.GetSingleton().GetTowerState(TowerClass.Weapon_06));
		Run("pick " + armory + "ListTowerSelect " + (int)TowerClass.Weapon_06);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, State(armory + "BtnBuy"));
	}

	[Fact]
	public void AlmanacsShowTheirEntries()
	{
		Boot();
		// The count is taken before opening the almanac, because the tower list is expected to
		// hold exactly the classes in the Unlocked state.
		int unlocked = TowerAvailability.GetSingleton().GetTowerClassStates().FindAll(t => t.State == TowerState.Unlocked).Count;
		Run("press " + Play + "BtnAlmanac", "press Menu0Manager/PanelAlmanac/BtnTowerAlmanac");
		Assert.Equal(unlocked, Get<UIScrollList>("Menu0Manager/PanelAlmanacTowers/Almanac/ListTowerSelect").Count);
		Assert.NotEqual(string.Empty, Get<SpriteText>("Menu0Manager/PanelAlmanacTowers/Almanac/TextDescription").Text);

		Run("press Menu0Manager/PanelAlmanacTowers/Almanac/BtnBack", "press Menu0Manager/PanelAlmanac/BtnAlienAlmanac",
			"pick Menu0Manager/PanelAlmanacAlien/Almanac/ListAlienSelect 2");
		Assert.Equal(8, Get<UIScrollList>("Menu0Manager/PanelAlmanacAlien/Almanac/ListAlienSelect").Count);
		// Entry 2 shows enemy type 2's description, so alien list entries follow enemy type
		// numbers.
		Assert.Equal(EnemyProperties.GetSingleton().GetDescription(2), Get<SpriteText>("Menu0Manager/PanelAlmanacAlien/Almanac/TextDescription").Text);
	}

	[Fact]
	public void AudioButtonMutesAndUnmutes()
	{
		Boot();
		Run("press " + Play + "BtnSettings", "press Menu0Manager/PanelSettings/BtnAudio");
		Assert.Equal(0f, AudioListener.volume);
		// Frame 1 of the audio icon is the muted look; pressing the button again restores full
		// volume.
		Assert.Contains("sprite Menu0Manager/PanelSettings/IcoAudio frame 1", Commands.Look());
		Run("press Menu0Manager/PanelSettings/BtnAudio");
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void CustomisationFillsTheSlotsAndPlaysWithTheChosenTowers()
	{
		// Gen_02's price is credited so that it can be bought partway through customisation.
		Boot(null, 4, TowerProperties.GetSingleton().GetMarketPrice(TowerClass.Gen_02));
		Run("press " + Play + "BtnQuickplay", "pick Menu0Manager/PanelMapSelect/ListMapSelect 1",
			"press Menu0Manager/PanelMapSelect/BtnPlay", "wait 1", "press Menu1Manager/PanelOverview/BtnNext");
		Assert.Equal("Customize", EngineHost.LoadedSceneName);

		// Map 4 has three slots; grid cell N is tower class N, four to a row.
		Run("press " + Select + "ListTowers/#0/Column1/Button", "press " + Select + "ListTowers/#1/Column1/Button",
			"press " + Select + "ListTowers/#1/Column3/Button");
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, State(Select + "BtnPlay"));
		// Emptying Slot2 leaves a slot unfilled, so Play is disabled again.
		Run("press " + Select + "SelectedTowers/Slot2/Button");
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, State(Select + "BtnPlay"));
		// Bought in the Armory, Gen_02 comes before the towers in the slots; Weapon_03, removed, stays free.
		Run("press " + Select + "BtnAlmanac", "press Menu1Manager/PanelAlmanac/BtnArmory",
			"pick Menu1Manager/PanelArmory/Armory/ListTowerSelect 1", "press Menu1Manager/PanelArmory/Armory/BtnBuy",
			"press Menu1Manager/PanelArmory/Armory/BtnBack", "press Menu1Manager/PanelAlmanac/BtnBack");
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, State(Select + "ListTowers/#1/Column3/Button"));
		// Class 5 (Weapon_02) goes into the freed Slot2.
		Run("press " + Select + "ListTowers/#1/Column2/Button");
		// Removing Weapon_01 from its slot enables its own button and no other.
		Run("press " + Select + "SelectedTowers/Slot1/Button");
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, State(Select + "ListTowers/#1/Column1/Button"));
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, State(Select + "ListTowers/#0/Column1/Button"));

		// Weapon_03 fills the now empty Slot1, which gives the order Gen_01, Weapon_03, Weapon_02
		// asserted below.
		Run("press " + Select + "ListTowers/#1/Column3/Button", "press " + Select + "BtnPlay", "wait 1");
		Assert.Equal("Level", EngineHost.LoadedSceneName);
		Assert.Equal(new List<TowerClass> { TowerClass.Gen_01, TowerClass.Weapon_03, TowerClass.Weapon_02 }, GameManager.GetSingleton().SelectedTowers);
	}

	[Fact]
	public void BackFromCustomisationToTheMainMenuStartsNoSecondSession()
	{
		Boot(null, 4);
		Run("press " + Play + "BtnQuickplay", "pick Menu0Manager/PanelMapSelect/ListMapSelect 1",
			"press Menu0Manager/PanelMapSelect/BtnPlay", "wait 1");
		// Console output is captured only around the Back press, and the original writer is
		// restored in finally even if the press fails.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Run("press Menu1Manager/PanelOverview/BtnBack");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal("MainMenu", EngineHost.LoadedSceneName);
		// No "session started" line may be written while returning to the main menu.
		Assert.DoesNotContain("session started", log.ToString());
	}
}
