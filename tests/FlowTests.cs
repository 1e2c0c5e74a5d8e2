// Jobs 8 (tutorial and practice), 11 (pause and disconnects), 12 (tour flow), 17 (game end), from typed input.
using System;
using System.Linq;
using Settings;
using UnityEngine;
using Xunit;

public class FlowTests
{
	/// <summary>Runs frames until the condition holds (at most max); the frames it took.</summary>
	static int Until(Func<bool> condition, int max = 600)
	{
		int frames = 0;
		// The condition is checked before each frame, so one already true costs 0 frames; reaching
		// max fails the assert below.
		for (; frames < max && !condition(); frames++) Game.Do("wait 1");
		Assert.True(condition());
		return frames;
	}

	/// <summary>Keyboard and a pad: Play, the first stages of the stage select into the tour, "Ready", teams, start.</summary>
	static void PlayTour(int stages)
	{
		Game.Do("connect Xbox 360 Controller", "press Return", "wait 150");
		for (int i = 0; i < stages; i++) Game.Do("press D", "press Return");
		for (int i = 0; i <= stages; i++) Game.Do("press A");
		Game.Do("press Return", "wait 120", "press A", "stick 0 left 1 0", "stick 0 left 0 0", "wait 10", "press Return", "wait 120", "press Return", "pad 0 Action1", "wait 300");
	}

	/// <summary>Instant play with the keyboard and a pad.</summary>
	static void Instant() { Game.Do("connect Xbox 360 Controller", "press D", "press Return", "wait 300"); }

	/// <summary>
	/// The pause menu's fourth entry, three below the top; the pause test's quit is the fifth, four
	/// below.
	/// </summary>
	static readonly string[] Skip = { "press Escape", "press S", "press S", "press S", "press Return", "wait 60" };

	[Fact]
	public void TutorialStepsFillAsThePlayerActsThenTheScarecrowsCountDown()
	{
		Game.Boot();
		Game.Do("press D", "press D", "press D", "press W", "press Return", "wait 150", "press D", "press Return", "wait 120", "press A", "wait 10", "press Return", "wait 360");
		Assert.Equal(ChambaraScenes.Stages[0], Application.loadedLevelName);
		Assert.Equal(GameManager.GameMode.Endless, GameManager.Instance.mode);
		CharacterControllerChambara player = Assert.Single(UnityEngine.Object.FindObjectsOfType<CharacterControllerChambara>());
		TutorialUIController tutorial = player.GetComponentInChildren<TutorialUIController>();
		Assert.True(tutorial.Tutorial && tutorial.tutUI.activeSelf && !tutorial.PracticeVer);

		// Move and look: walk (forth and back) while looking around.
		Game.Do("hold W");
		// Frame 130 lets go of W and frame 131 holds S; every other frame turns the mouse 5 right,
		// so walking and looking overlap.
		for (int i = 0; i < 260; i++) Game.Do(i == 130 ? "release W" : i == 131 ? "hold S" : "mouse 5 0");
		Game.Do("release S");
		Assert.Equal(2, tutorial.State);
		// Attack and jump, three of each.
		for (int i = 0; i < 3; i++) Game.Do("press E", "wait 60");
		// Each jump waits for the ground and 30 frames more, since Space in the air only jumps off
		// a wall.
		for (int i = 0; i < 3; i++) { Until(() => player.Grounded); Game.Do("wait 30", "press Space"); }
		Until(() => tutorial.State == 3, 300);
		// Throw the shuriken at the ground ahead, walk over it, then dash twice.
		Until(() => player.Grounded);
		// Three mouse moves of -40 tilt the view to the ground; Mouse1 held 30 frames and released
		// throws.
		Game.Do("wait 30", "mouse 0 -40", "mouse 0 -40", "mouse 0 -40", "hold Mouse1", "wait 30", "release Mouse1", "wait 90");
		// The landed shuriken counts only once the player walks over it: 0 before, 1 after.
		Assert.Equal(0, player.returnSnareCount());
		Game.Do("hold W", "wait 60", "release W");
		Assert.Equal(1, player.returnSnareCount());
		for (int i = 0; i < 2; i++) { Until(() => player.Grounded); Game.Do("wait 30", "hold Mouse0", "wait 30", "release Mouse0", "wait 60"); }
		Until(() => tutorial.State == 4, 300);
		// Close the eyes, turn twice: the first pass is done.
		Game.Do("hold Tab", "wait 200", "release Tab", "press Q", "wait 30", "press Q");
		Until(() => tutorial.completedTutorialFirstPass, 300);

		// The opponents' scarecrows come; the digits count those left.
		GameObject[] scarecrows = GameObject.FindGameObjectsWithTag("Scarecrow2");
		Assert.Equal(5, scarecrows.Length);
		Assert.True(tutorial.digits.gameObject.activeInHierarchy);
		Assert.Equal("Digit_5", tutorial.digits.ones.sprite.name);
		// Moved two units in front of the player so that E's slash reaches it.
		scarecrows[0].transform.position = player.transform.position + player.transform.forward * 2f;
		Game.Do("wait 2", "press E", "wait 30");
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Scarecrow2").Length);
		Assert.Equal("Digit_4", tutorial.digits.ones.sprite.name);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TimedPracticeCountsSixtySecondsOrIsSkippedThenTheRealMatchStarts(bool skip)
	{
		Game.Boot();
		// As the SGUI settings panel's PostSetSettings leaves it.
		GameManager.Instance.practice = GameManager.GameMode.Timed;
		GameManager.Instance.mode = GameManager.GameMode.Timed;
		PlayTour(1);
		MatchManager practice = MatchManager.Instance;
		TutorialUIController tutorial = UnityEngine.Object.FindObjectOfType<TutorialUIController>();
		Assert.True(tutorial.PracticeVer && tutorial.practice_text.gameObject.activeSelf);
		Assert.Equal("Digit_5", tutorial.digits.tens.sprite.name);
		int frames = 0;
		if (skip) Game.Do(Skip);
		else frames = Until(() => MatchManager.Instance != practice, 4000);
		// Skipping waits no frames (0 to 0); otherwise the practice ends 3000 to 3400 frames into
		// the wait.
		Assert.InRange(frames, skip ? 0 : 3000, skip ? 0 : 3400);
		Assert.NotSame(practice, MatchManager.Instance);
		Assert.Equal(ChambaraScenes.Stages[0], Application.loadedLevelName);
		Assert.Equal(GameManager.GameMode.None, GameManager.Instance.mode);
		Game.Do("wait 10");
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<CharacterControllerChambara>().Length);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<TutorialUIController>());
		Assert.Equal(1f, Time.timeScale);
		Game.NoErrors();
	}

	[Fact]
	public void PauseResumesInvertsPagesTheControlsForcePausesOnADisconnectAndQuits()
	{
		Game.Boot();
		Instant();
		PauseController pause = PauseController.Instance;
		Game.Do("press Escape");
		Assert.True(pause.paused && MatchManager.Instance.isPaused() && pause.pause_frame.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		// The keyboard is P1 and the pad P2, so the name shows who paused.
		Assert.Equal("P1", pause.nameText.text);
		Game.Do("press Return");
		Assert.False(pause.paused || MatchManager.Instance.isPaused());
		Assert.Equal(1f, Time.timeScale);
		Game.Do("pad 0 Start");
		Assert.True(pause.paused);
		Assert.Equal("P2", pause.nameText.text);
		Game.Do("pad 0 Start");
		Assert.False(pause.paused);

		// Invert: the keyboard player's look flips.
		Game.Do("press Escape", "press S", "press Return");
		// The entry flips the pausing player's invertedY slot; that player's control number is 0,
		// the keyboard.
		int inverted = Array.IndexOf(GameManager.Instance.invertedY, true);
		Assert.Equal(0, GameManager.Instance.getPlayersControlNum(inverted));
		CharacterControllerChambara player = UnityEngine.Object.FindObjectsOfType<CharacterControllerChambara>().Single(c => c.playerInfo.ID == inverted);
		Assert.True(player.GetComponentInChildren<SimpleSmoothMouseLook>().invertY);
		// Controls: the first page's frame eases to its place; pages right and left, back closes them.
		Game.Do("press S", "press Return");
		Transform frame = GameObject.Find("Page1_Frame").transform;
		// One frame in, the frame has started to move (0.01 to 0.15); 60 frames later it rests at
		// 0.2 to 0.24.
		Assert.InRange(frame.localPosition.x, 0.01f, 0.15f);
		Game.Do("wait 60");
		Assert.InRange(frame.localPosition.x, 0.2f, 0.24f);
		Game.Do("press D", "press D");
		Assert.Equal(2, pause.curPageIndex);
		Assert.True(pause.spritePages[2].pageSprites[2].gameObject.activeSelf);
		Game.Do("press A");
		Assert.Equal(1, pause.curPageIndex);
		Assert.False(pause.spritePages[2].pageSprites[2].gameObject.activeSelf);
		Game.Do("press Tab", "press W", "press W", "press Return");
		Assert.False(pause.paused);

		// The pad goes: forced pause naming its player; it comes back: play resumes.
		Game.Do("disconnect 0");
		Assert.True(pause.forcePaused && MatchManager.Instance.isPaused() && pause.disconnectGui.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.StartsWith("P2 disconnected", pause.disconnectGui.GetComponentInChildren<TextMesh>().text);
		Game.Do("connect Xbox 360 Controller");
		Assert.False(pause.forcePaused || MatchManager.Instance.isPaused() || pause.disconnectGui.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		Game.Do("press Escape", "press S", "press S", "press S", "press S", "press Return", "wait 200");
		Assert.Equal(ChambaraScenes.TitleScene, Application.loadedLevelName);
		Game.NoErrors();
	}

	[Fact]
	public void AFifthPadIsLeftOutAndWhileAPadIsAwayTheOthersKeepTheirSlots()
	{
		Game.Boot();
		// With the keyboard at ID 0 the first three pads fill IDs 1 to 3; the fourth finds no
		// slot.
		for (int i = 0; i < 4; i++) Game.Do("connect Xbox 360 Controller");
		ControllerManager cm = GameManager.Instance.CM;
		Assert.Equal("P4", cm.GetUsernameByID(3));
		Game.Do("disconnect 0");
		// Pad 0 held ID 1; its slot stays empty and P4 keeps ID 3 rather than moving down.
		Assert.Null(cm.GetUsernameByID(1));
		Assert.Equal("P4", cm.GetUsernameByID(3));
		Assert.Equal(3, cm.GetIDByUsername("P4"));
		Game.NoErrors();
	}

	[Fact]
	public void AFallOutOfTheTutorialArenaKillsThePlayerOnceAndHeRespawns()
	{
		CharacterControllerChambara player = Play.Tutorial();
		var log = new System.Collections.Generic.List<string>();
		Host.Output = log.Add;
		player.transform.position = new Vector3(0f, -150f, 0f);
		Game.Do("wait 5");
		Assert.False(player.isAlive);
		// Two plumage events for the one death; more would mean the player died again below the
		// arena.
		Assert.Equal(2, log.Count(l => l.Contains("PostEvent Play_sfx_plumage_")));
		Game.Do("wait 600");
		Assert.True(player.isAlive && player.transform.position.y > 0f);
		Game.NoErrors();
	}

	[Fact]
	public void APadOutOfTheMatchNeitherPausesNorForcePausesAndStartWhileForcePausedQuits()
	{
		Game.Boot();
		Instant();
		PauseController pause = PauseController.Instance;
		// This second pad joins after the match began, so it is out of the match: its Start and
		// its loss change nothing.
		Game.Do("connect Xbox 360 Controller", "pad 1 Start", "disconnect 1");
		Assert.False(pause.paused || pause.forcePaused || MatchManager.Instance.isPaused());
		Game.Do("disconnect 0");
		Assert.True(pause.forcePaused);
		// Escape while force-paused quits at once and must put timeScale back to 1.
		Game.Do("press Escape", "wait 2");
		Assert.Equal(ChambaraScenes.TitleScene, Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(1, ChambaraScenes.TitleScene)]
	[InlineData(2, ChambaraScenes.EndTourScene)]
	public void EachStageOfTheTourLoadsWithItsColoursThenTheEndOrTheTitleThroughTheLoadingScreen(int stages, string end)
	{
		Game.Boot();
		PlayTour(stages);
		GameManager gm = GameManager.Instance;
		ColorSwitcher colors = gm.GetComponent<ColorSwitcher>();
		for (int i = 0; i < stages; i++)
		{
			Assert.Equal(ChambaraScenes.Stages[i], Application.loadedLevelName);
			Assert.Equal(gm.tourStages[i].colors._dark, colors._Black.color);
			Assert.Equal(gm.tourStages[i].colors._light, colors._White.color);
			// Same, not equal: the wall must use the shared _Black itself so recolouring it
			// recolours the stage; Renderer.material hands out a copy.
			Assert.Same(colors._Black, GameObject.Find("WallNorth").GetComponent<Renderer>().sharedMaterial);
			if (i < stages - 1) Game.Do(Skip);
		}
		// The last match over (as the match end menu's Next): the scene's loading screen, then the next scene.
		gm.LoadNextInTour();
		// The loading screen shows as soon as the next load is asked; one frame later the next
		// scene is in.
		Assert.True(GameObject.Find("SceneLoader").transform.FindChild("LoadingScreen").gameObject.activeSelf);
		Game.Do("wait 1");
		Assert.Equal(end, Application.loadedLevelName);
		Assert.False(gm.isTour);
		Game.NoErrors();
	}

	[Fact]
	public void SkipOnTheLastStageOfAOneStageTourLeavesATitleThatTakesInput()
	{
		Game.Boot();
		PlayTour(1);
		Game.Do(Skip);
		Game.Do("wait 200", "press D");
		Assert.Equal(ChambaraScenes.TitleScene, Application.loadedLevelName);
		Assert.Equal("middle", Game.Get(UnityEngine.Object.FindObjectOfType<MainMenuController>(), "mainMenuSelection").ToString());
		Game.NoErrors();
	}

	[Fact]
	public void ALoaderInTheSceneShowsItselfAndLoadsItsSceneOnceTheGameManagerMayLoad()
	{
		Game.Boot();
		GameObject loader = new GameObject("Loader", typeof(UnityEngine.UI.Image));
		loader.GetComponent<UnityEngine.UI.Image>().enabled = false;
		loader.AddComponent<Loader>();
		// Hidden while the GameManager may not load: still off after five frames, on one frame
		// after SetCanLoad(true).
		Game.Do("wait 5");
		Assert.False(loader.GetComponent<UnityEngine.UI.Image>().enabled);
		GameManager.Instance.SetCanLoad(true);
		Game.Do("wait 1");
		Assert.True(loader.GetComponent<UnityEngine.UI.Image>().enabled);
		Until(() => Application.loadedLevelName == ChambaraScenes.EndTourScene);
	}

	[Fact]
	public void GameEndTurnsThePlayersBlackAndWhiteTheirFeatherMissilesColourTheMeshesThenTheTitle()
	{
		Game.Boot();
		PlayTour(2);
		Game.Do(Skip);
		Game.Do(Skip);
		Assert.Equal(ChambaraScenes.EndTourScene, Application.loadedLevelName);
		ColorSwitcher colors = GameManager.Instance.GetComponent<ColorSwitcher>();
		Assert.Equal(Color.black, colors._PlayerBlack.color);
		Assert.Equal(Color.white, colors._PlayerWhite.color);
		CharacterControllerChambara[] players = UnityEngine.Object.FindObjectsOfType<CharacterControllerChambara>();
		Assert.Equal(2, players.Length);
		Assert.All(players, p => Assert.True(p.isEnding));
		GameEndManagerScript end = GameEndManagerScript.Instance;
		// A copy taken before the throws, so the checks below cover the meshes as they were.
		GameObject[] meshes = (GameObject[])end.possibleMeshes.Clone();
		// The keyboard's player (black) throws at the pillar ahead; the pad's (white) throws between two pillars: a miss.
		Game.Do("hold Mouse0", "wait 5", "release Mouse0", "padhold 0 RightTrigger", "wait 5", "padrelease 0 RightTrigger", "wait 180");
		Assert.Equal(1, end.meshesColored);
		Assert.Single(meshes, m => m.GetComponent<Renderer>().sharedMaterial == colors._PlayerBlack);
		Assert.Contains("Pillar8 (-1.5, 3, 0) #000000", Game.Screen());
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("FeatherMissile"));
		// The pad's player turns to the left end of the row, then throws along it, turning right between throws.
		Game.Do("stick 0 right -1 0", "wait 18", "stick 0 right 0 0", "wait 30");
		// Up to 40 throws, each given up to 90 frames, with a one-frame nudge right between; 13
		// meshes (1 black, 12 white) end it.
		for (int i = 0; i < 40 && end.meshesColored < 13; i++)
		{
			Game.Do("padhold 0 RightTrigger", "wait 5", "padrelease 0 RightTrigger");
			for (int f = 0; f < 90 && end.meshesColored < 13; f++) Game.Do("wait 1");
			Game.Do("stick 0 right 1 0", "wait 1", "stick 0 right 0 0", "wait 10");
		}
		Assert.Equal(13, end.meshesColored);
		Assert.Equal(12, meshes.Count(m => m.GetComponent<Renderer>().sharedMaterial == colors._PlayerWhite));
		Game.Do("wait 100");
		Assert.Equal(ChambaraScenes.EndTourScene, Application.loadedLevelName);
		Game.Do("wait 20");
		Assert.Equal(ChambaraScenes.TitleScene, Application.loadedLevelName);
		Game.Do("wait 200", "press D");
		Assert.Equal("middle", Game.Get(UnityEngine.Object.FindObjectOfType<MainMenuController>(), "mainMenuSelection").ToString());
		Game.NoErrors();
	}
}
