// Jobs 2 to 7: the title menu run on typed keys and pad input (main menu, stage select and tour, character select
// and modifiers, instant play, settings, credits), then the rules and back-outs those jobs rest on.
using System.IO;
using System.Linq;
using BelvaNo.Configuration;
using Modifiers;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static MainMenuController Menu { get { return Object.FindObjectOfType<MainMenuController>(); } }
	/// <summary>
	/// menuProgress is private, and its ToString names the screen: main, stage, editList, character
	/// or setModifiers.
	/// </summary>
	static string State { get { return Game.Get(Menu, "menuProgress").ToString(); } }
	static GameManager GM { get { return GameManager.Instance; } }
	static string Logo { get { return GameObject.Find("StageLogo").GetComponent<TextMesh>().text; } }
	static string Tour { get { return string.Join(",", GM.tourStages.Select(s => s.name)); } }
	/// <summary>
	/// Pick(i) reads the stage tile at index i of the menu's private levelList.
	/// </summary>
	static StagePickScript Pick(int i) { return ((GameObject[])Game.Get(Menu, "levelList"))[i].GetComponent<StagePickScript>(); }

	/// <summary>Boots with a pad (P2) beside the keyboard (P1) and goes from Play to the stage select, ready for input.</summary>
	static void ToStageSelect(int pads = 1)
	{
		Game.Boot();
		for (int i = 0; i < pads; i++) Game.Do("connect Xbox 360 Controller");
		// Return on the starting tile opens the stage select, and the 160 frames let it take
		// input.
		Game.Do("press Return", "wait 160");
	}

	[Fact]
	public void MainMenuTilesAreReachedByKeysAndStickAndQuitEndsTheProgram()
	{
		Game.Boot();
		// Pairs of key and expected tile: D from the starting left tile gives middle, then
		// RightArrow gives right, and so on, ending back on left.
		string[] walk = { "D", "middle", "RightArrow", "right", "D", "farRightMid", "W", "farRightTop", "S", "farRightMid", "DownArrow", "farRightBottom", "A", "right", "LeftArrow", "middle", "A", "left" };
		for (int i = 0; i < walk.Length; i += 2)
		{
			Game.Do("press " + walk[i]);
			Assert.Equal(walk[i + 1], Game.Get(Menu, "mainMenuSelection").ToString());
		}
		Game.Do("connect Xbox 360 Controller");
		// Each flick returns the stick to 0 so it counts once: from left, three rights give
		// middle, right and farRightMid, and the down flick gives farRightBottom.
		for (int i = 0; i < 3; i++) Game.Do("stick 0 left 1 0", "stick 0 left 0 0");
		Game.Do("stick 0 left 0 -1", "stick 0 left 0 0");
		Assert.Equal("farRightBottom", Game.Get(Menu, "mainMenuSelection").ToString());
		Assert.False(Host.QuitRequested);
		// Action1 on farRightBottom requests quit.
		Game.Do("pad 0 Action1");
		Assert.True(Host.QuitRequested);
		Game.NoErrors();
	}

	[Fact]
	public void InstantWithOneDeviceShowsTheGuideInsteadOfStarting()
	{
		Game.Boot();
		Game.Do("press D", "press Space", "wait 5");
		Assert.True(GameObject.Find("Guide"));
		Assert.Equal("main", State);
		// A D pressed while the guide is up leaves the selection on middle.
		Game.Do("press D");
		Assert.Equal("middle", Game.Get(Menu, "mainMenuSelection").ToString());
		Game.Do("press Space", "wait 5");
		Assert.False(GameObject.Find("Guide"));
	}

	[Fact]
	public void StageSelectBrowsesColoursAndEditsTheTourThenGoesOnOrBack()
	{
		ToStageSelect();
		Assert.Equal("stage", State);
		// Random comes first, and two D presses reach Library.
		Assert.Equal("Random", Logo);
		Game.Do("press D", "press D");
		Assert.Equal("Library", Logo);
		Game.Do("press W");
		// W sets pick 3's colour to 1, and W then S leaves it at 1.
		Assert.Equal(1, Pick(3).GetColorIndex());
		Game.Do("press W", "press S");
		Assert.Equal(1, Pick(3).GetColorIndex());
		// Each Space adds the shown stage and each D moves on, so the tour keeps order, and
		// Library keeps its colour 1.
		Game.Do("press Space", "press D", "press Space", "press D", "press Space");
		Assert.Equal("Library,Mine,NeonCity", Tour);
		Assert.Equal(1, GM.tourStages[0].colorPickIndex);
		Game.Do("press E");
		Assert.Equal("Library,Mine", Tour);
		// Q opens the tour editor, where Space removed the first entry, leaving Mine; Q goes back
		// to the stage select.
		Game.Do("press Q");
		Assert.Equal("editList", State);
		Game.Do("press Space", "press Q", "wait 2");
		Assert.Equal("stage", State);
		Assert.Equal("Mine", Tour);
		Assert.Equal(1, GameObject.Find("TourList").transform.childCount);
		// Start moves on to character select; Tab backs out to the stage select, and a second Tab
		// to main, which empties the tour.
		Game.Do("pad 0 Start", "wait 80");
		Assert.Equal("character", State);
		Game.Do("press Tab", "wait 70");
		Assert.Equal("stage", State);
		Game.Do("press Tab", "wait 2");
		Assert.Equal("main", State);
		Assert.Empty(GM.tourStages);
		Game.NoErrors();
	}

	[Fact]
	public void TourRules_EmptyTourCannotStart_TenStagesAtMost_EditorEmptiedReturnsToStageSelect()
	{
		ToStageSelect();
		// Start with an empty tour stays on the stage select.
		Game.Do("pad 0 Start", "wait 2");
		Assert.Equal("stage", State);
		// Eleven adds stop at ten stages.
		for (int i = 0; i < 11; i++) Game.Do("press Space");
		Assert.Equal(10, GM.tourStages.Count);
		for (int i = 0; i < 9; i++) Game.Do("press E");
		// Nine removals leave one stage; removing it in the editor empties the tour and goes back
		// to the stage select.
		Game.Do("press Q", "press Space", "wait 2");
		Assert.Empty(GM.tourStages);
		Assert.Equal("stage", State);
	}

	/// <summary>From the stage select with Festival in the tour on to character select (keyboard P1, pad P2).</summary>
	static void ToCharacterSelect(int pads = 1)
	{
		ToStageSelect(pads);
		// One D from Random shows Festival, and Space adds it.
		Game.Do("press D", "press Space", "pad 0 Start", "wait 120");
	}

	[Fact]
	public void CharacterSelectAndModifiersStartTheTourWithThoseChoices()
	{
		ToCharacterSelect();
		// Each marker shows its device's model.
		Assert.True(GameObject.Find("P1Marker/KeyModel").GetComponent<Renderer>().enabled);
		Assert.True(GameObject.Find("P2Marker/XboxModel").GetComponent<Renderer>().enabled);
		Assert.False(GameObject.Find("P2Marker/EggModel").GetComponent<Renderer>().enabled);
		Game.Do("press A", "stick 0 left 1 0", "stick 0 left 0 0", "press Q", "press Return", "wait 120");
		Assert.Equal("setModifiers", State);
		// Keyboard D, S, D, Return gives P1 GradHat and Swimitar, and the pad's up, right and
		// Action1 give P2 the Hearts burst.
		Game.Do("press D", "press S", "press D", "press Return");
		Game.Do("stick 0 left 0 1", "stick 0 left 0 0", "stick 0 left 1 0", "stick 0 left 0 0", "pad 0 Action1", "wait 200");
		Assert.Equal("Festival", Application.loadedLevelName);
		Assert.Equal(2, GameSettings.PlayerCount.value);
		Assert.Equal(0, PlayerTeamBitMask.GetTeamIndex(0));
		Assert.Equal(1, PlayerTeamBitMask.GetTeamIndex(1));
		Assert.Equal("P1", GM.getUsernameByID(0));
		Assert.Equal("P2", GM.getUsernameByID(1));
		Assert.Equal(new[] { true, false }, GM.invertedY.Take(2));
		Modifier p1 = GM.modifiers[0], p2 = GM.modifiers[1];
		Assert.Equal((Plumage.GradHat, Sword.Swimitar, FeatherBurst.Default), (p1.plumage, p1.sword, p1.featherBurst));
		Assert.Equal((Plumage.Default, Sword.Default, FeatherBurst.Hearts), (p2.plumage, p2.sword, p2.featherBurst));
		Game.NoErrors();
	}

	[Fact]
	public void FourPlayersMakeTwoTeamsOfTwo_AndBackingOutOfTheModifiersReturnsToCharacterSelect()
	{
		ToCharacterSelect(3);
		// The keyboard and three pads pick sides, and these picks end as teams 0, 1, 0, 1.
		Game.Do("press A", "stick 0 left 1 0", "stick 0 left 0 0", "stick 1 left -1 0", "stick 1 left 0 0", "stick 2 left 1 0", "stick 2 left 0 0", "pad 1 Action1", "wait 120");
		Assert.Equal("setModifiers", State);
		// Action2 on pad 2 backs out of the modifiers to character select.
		Game.Do("pad 2 Action2", "wait 2");
		Assert.Equal("character", State);
		Game.Do("wait 30", "pad 1 Action1", "wait 120", "press Return", "pad 0 Action1", "pad 1 Action1", "pad 2 Action1", "wait 200");
		Assert.Equal("Festival", Application.loadedLevelName);
		Assert.Equal(4, GameSettings.PlayerCount.value);
		Assert.Equal(new[] { 0, 1, 0, 1 }, Enumerable.Range(0, 4).Select(PlayerTeamBitMask.GetTeamIndex));
		Assert.Equal(4, GM.modifiers.Count);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(1, "Ruins")]
	[InlineData(3, "")]
	public void InstantLoadsARandomIncludedStageWithRandomTeams(int pads, string included)
	{
		Game.Boot();
		// Indices 2 to 10 are the stage tiles; only the named stage stays included, and the empty
		// name matches none, in which case any stage may load.
		for (int i = 2; i < 11; i++) Pick(i).IncludeInRandom = Pick(i).SceneName == included;
		// The list is rebuilt after the flags change, so the random pool reflects them.
		GM.PopulateStageList((GameObject[])Game.Get(Menu, "levelList"));
		for (int i = 0; i < pads; i++) Game.Do("connect Xbox 360 Controller");
		Game.Do("press D", "press Return", "wait 270");
		Assert.Contains(Application.loadedLevelName, included == "" ? ChambaraScenes.Stages : new[] { included });
		Assert.False(GM.isTour);
		Assert.Equal(pads + 1, GameSettings.PlayerCount.value);
		// (pads + 1) / 2 players go to team 0: one of two, or two of four.
		Assert.Equal((pads + 1) / 2, Enumerable.Range(0, pads + 1).Count(i => PlayerTeamBitMask.GetTeamIndex(i) == 0));
		Game.NoErrors();
	}

	[Fact]
	public void SettingsMenuChangesFeathersVolumesAndStages_SavesThemAndANewStartRestoresThem()
	{
		// One data folder is used by both boots, so the second boot reads what the first saved.
		string data = Directory.CreateTempSubdirectory("chambara").FullName;
		Game.Boot(dataFolder: data);
		Game.Do("press D", "press D", "press Return", "wait 200");
		Game.Do("press Return", "press S", "press Return", "press A", "press A", "press Tab");
		Game.Do("press S", "press S", "press Return", "press A", "press A", "press A", "press A", "press Tab");
		Game.Do("press S", "press Return", "press Return", "press Tab", "press Tab", "wait 2");
		Assert.Equal("main", State);
		Assert.Equal(0, GameSettings.isFeathers.value);
		Assert.Equal(10f, AkSoundEngine.RTPCValues["Vol_Master"]);
		Assert.Equal(0f, AkSoundEngine.RTPCValues["Vol_SFX"]);
		Assert.Equal(8, GM.RandomStageList.Count);
		Assert.DoesNotContain(GM.RandomStageList, s => s.SceneName == "Festival");
		Assert.Equal(0, PlayerPrefs.GetInt("kIncludeStage_Festival"));

		// RTPCValues is static and survives Boot, so it is cleared to show the second boot sets
		// the volumes again.
		AkSoundEngine.RTPCValues.Clear();
		Game.Boot(dataFolder: data);
		Assert.Equal(10f, AkSoundEngine.RTPCValues["Vol_Master"]);
		// The music volume was never changed, and it is still set on the new start.
		Assert.Equal(20f, AkSoundEngine.RTPCValues["Vol_MX"]);
		Assert.Equal(0f, AkSoundEngine.RTPCValues["Vol_SFX"]);
		Assert.False(Object.FindObjectOfType<UISettingsMenu>().feathersToggle.toggle.isOn);
		Assert.DoesNotContain(GM.RandomStageList, s => s.SceneName == "Festival");
		Game.NoErrors();
	}

	[Fact]
	public void SguiPanelGivenInputWritesPracticeAndPrecisionToTheGameManager()
	{
		Game.Boot();
		// canInput is set by hand, without waiting any frames.
		Object.FindObjectOfType<Settings.SettingsController>().canInput = true;
		Game.Do("press S", "press Return", "press S", "press Return", "press W", "press W", "press Return", "wait 2");
		Assert.Equal(GameManager.GameMode.Timed, GM.practice);
		Assert.Equal(GameManager.GameMode.Timed, GM.mode);
		Assert.Equal(GameManager.PrecisionMode.Master, GM.precision);
		Game.NoErrors();
	}

	[Fact]
	public void CreditsLoadsGameCredits()
	{
		Game.Boot();
		// Three D presses from left reach farRightMid, whose Return loads the credits.
		Game.Do("press D", "press D", "press D", "press Return", "wait 200");
		Assert.Equal(ChambaraScenes.CreditsScene, Application.loadedLevelName);
		Game.NoErrors();
	}
}
