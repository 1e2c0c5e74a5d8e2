// Jobs 13, 14, 15, 18 and 19: localization, colours, bots and scarecrows, PSVR audio, cameras and small scripts.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using BelvaNo.Configuration;
using Sony.PS4.PSVR;
using UnityEngine;
using Xunit;

/// <summary>The ways into a match these tests share.</summary>
static class Play
{
	/// <summary>Keyboard and a pad (or three): Instant Play, a random stage with random teams.</summary>
	public static CharacterControllerChambara[] Instant(int pads = 1)
	{
		Game.Boot();
		// Each pass connects one more controller of the same name, so pads counts the pads added
		// beside the keyboard.
		for (int i = 0; i < pads; i++) Game.Do("connect Xbox 360 Controller");
		Game.Do("press D", "press Return", "wait 270");
		// The array is sorted by playerInfo.ID, so index 0 is always the lowest ID. The camera
		// test expects pads + 1 entries: one player for the keyboard and one for each pad.
		return GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<CharacterControllerChambara>()).OrderBy(c => c.playerInfo.ID).ToArray();
	}

	/// <summary>The keyboard alone: Tutorial, the first stage, left team, default modifiers.</summary>
	public static CharacterControllerChambara Tutorial()
	{
		Game.Boot();
		Game.Do("press D", "press D", "press D", "press W", "press Return", "wait 150", "press D", "press Return", "wait 150",
			"press A", "wait 30", "press Return", "wait 60", "press Return", "wait 60", "press Return", "wait 400");
		// FindGameObjectWithTag returns a single match, so only one Player is expected here. If
		// none is found, GetComponent is called on null and throws.
		return GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterControllerChambara>();
	}

	/// <summary>Every object of the loaded scenes, active or not.</summary>
	public static IEnumerable<GameObject> All()
	{
		// Reflection looks up a non-public static AllSceneObjects method on the UnityEngine.Engine
		// type, in the assembly that holds Host. It invokes the method with no target and no
		// arguments, then casts the result. If the type or method is absent, GetType or GetMethod
		// returns null and the chain throws.
		return (IEnumerable<GameObject>)typeof(Host).Assembly.GetType("UnityEngine.Engine").GetMethod("AllSceneObjects", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
	}
}

/// <summary>
/// Checks that labels and images follow the chosen language, that unknown languages and keys fall
/// back, and that every key placed in a scene resolves.
/// </summary>
public class LocalizationTests
{
	[Theory]
	[InlineData(SystemLanguage.English, "Play", "Add stage", "Pick a stage for the tutorial", "_EN")]
	[InlineData(SystemLanguage.Spanish, "Jugar", "Añadir escenario", "Elige un escenario para el tutorial", "_SP")]
	[InlineData(SystemLanguage.French, "Jouer", "Ajouter une arène", "Choisissez une arène pour le tutoriel", "_FR")]
	public void TextsAndImagesFollowTheSystemLanguageAndTheTutorialTileSwitchesTheHint(SystemLanguage language, string play, string add, string tutorial, string image)
	{
		// Each case pairs three expected texts with an image suffix. With Spanish, for example,
		// the key PAUSE_CONTINUE must resolve to an image named PAUSE_CONTINUE_SP.
		Game.Boot(language: language);
		Assert.Equal(play, Camera.main.transform.Find("ButtonPlay/Label").GetComponent<TextMesh>().text);
		Assert.Equal("PAUSE_CONTINUE" + image, LocalizationFileManager.GetLocalizedImage("PAUSE_CONTINUE").name);
		// The ToAdd TextMesh is fetched once, before navigating. The later assert therefore proves
		// that the same component's text changed in place.
		TextMesh toAdd = GameObject.Find("ToAdd").GetComponent<TextMesh>();
		Assert.Equal(add, toAdd.text);
		// These are the same first five presses that Play.Tutorial uses to reach the tutorial
		// stage tile.
		Game.Do("press D", "press D", "press D", "press W", "press Return", "wait 30");
		Assert.Equal(tutorial, toAdd.text);
		Game.NoErrors();
	}

	[Fact]
	public void ALanguageWithoutATableFallsBackToEnglishAndAMissingKeyShowsMissing()
	{
		// The start program given a language the game has no table for.
		Game.Boot(0);
		Host.Reset();
		// Standard input is replaced with a script of two lines, wait 300 then quit. The start
		// program reads it in place of a person typing.
		System.Console.SetIn(new StringReader("wait 300\nquit\n"));
		Chambara.Example.Program.Main(new[] { Host.PersistentDataPath, "--language", "German" });
		// Assert.Single requires exactly one logged error. Its text names the language as Unknown,
		// not German.
		Assert.Contains("Unable to retrieve current system language Unknown", Assert.Single(Host.Errors));
		Assert.Equal("Play", Camera.main.transform.Find("ButtonPlay/Label").GetComponent<TextMesh>().text);
		// A missing string key returns the literal [MISSING], while a missing image returns null.
		Assert.Equal("[MISSING]", LocalizationFileManager.GetLocalizedString("NO_SUCH_KEY"));
		Assert.Null(LocalizationFileManager.GetLocalizedImage("NO_SUCH_IMAGE"));
	}

	[Fact]
	public void TheTableHoldsEveryKeyOfEveryScene()
	{
		Play.Instant();
		KeysKnown();
		// Only the scene loaded by Play.Instant is checked first. Then the end-tour and credits
		// scenes are each loaded, stepped twice and scanned in turn.
		foreach (string scene in new[] { ChambaraScenes.EndTourScene, ChambaraScenes.CreditsScene })
		{
			Application.LoadLevel(scene);
			Host.Step(2);
			KeysKnown();
		}
		foreach (string image in new[] { "PAUSE_CONTINUE", "PAUSE_CONTROLS", "PAUSE_SKIP", "PAUSE_QUIT" })
		{
			Assert.NotNull(LocalizationFileManager.GetLocalizedImage(image));
		}
	}

	/// <summary>
	/// Scans every object, inactive ones included, and reads each LocalizedText's non-public key
	/// field through Game.Get. The looked-up text must not be [MISSING]. A MultipleLocalizedText
	/// also carries a tutorialKey, which is checked the same way.
	/// </summary>
	static void KeysKnown()
	{
		foreach (LocalizedText text in Play.All().SelectMany(g => g.GetComponents<LocalizedText>()))
		{
			Assert.NotEqual("[MISSING]", LocalizationFileManager.GetLocalizedString((string)Game.Get(text, "key")));
			if (text is MultipleLocalizedText)
			{
				Assert.NotEqual("[MISSING]", LocalizationFileManager.GetLocalizedString((string)Game.Get(text, "tutorialKey")));
			}
		}
	}
}

public class ColourTests
{
	[Fact]
	public void AStagesColourPairRecoloursTheTitleThenThePlayersEyelidsAndUI()
	{
		Game.Boot();
		// One W press moves the Festival colour pick to index 1, matching the
		// ColourPicksCycleAroundBothWays cases below. That is why colorPicks[1] is the pair
		// expected afterwards.
		Game.Do("connect Xbox 360 Controller", "press Return", "wait 150", "press D", "press W", "wait 60");
		StagePickScript festival = GameObject.Find("StagePick_Festival").GetComponent<StagePickScript>();
		ColorPair pair = festival.colorPicks[1];
		MainMenuController menu = Camera.main.GetComponent<MainMenuController>();
		Assert.Equal(1, festival.GetColorIndex());
		// The title material is compared with a tolerance through Near. The stage model's material
		// is compared exactly.
		Near(pair._dark, menu.TitleMat1.color);
		Assert.Equal(pair._dark, festival.models[0].GetComponent<Renderer>().materials[0].color);

		// Add it to the tour, Ready, both join a team, both confirm their modifiers.
		Game.Do("press Return", "press A", "press A", "press Return", "wait 150", "press A", "stick 0 left 1 0", "stick 0 left 0 0",
			"wait 60", "press Return", "wait 60", "press Return", "pad 0 Action1", "wait 30", "press Return", "pad 0 Action1", "wait 400");
		Assert.Equal("Festival", Application.loadedLevelName);
		ColorSwitcher colors = GameManager.Instance.GetComponent<ColorSwitcher>();
		// Eyelid materials take the pair's dark and light colours, in that order.
		Assert.Equal(new[] { pair._dark, pair._light }, new[] { colors._EyelidBlack.color, colors._EyelidWhite.color });
		foreach (CharacterControllerChambara player in Object.FindObjectsOfType<CharacterControllerChambara>())
		{
			// Team 1 players get the dark colour and all others the light one. Every player's main
			// camera background takes the third colour.
			Assert.Equal(player.PlayerTeam == 1 ? pair._dark : pair._light, player.GetComponent<Renderer>().sharedMaterial.color);
			Assert.Equal(pair._third, player.mainCamObj.GetComponent<Camera>().backgroundColor);
		}
		Assert.Equal(pair._dark, MatchManager.Instance.UI.p2scoreboard_left.GetComponentInChildren<SpriteRenderer>().color);
		Game.NoErrors();
	}

	/// <summary>
	/// Passes when the summed absolute red, green and blue differences stay under 0.01. Expected
	/// (0.5, 0.5, 0.5) against actual (0.503, 0.5, 0.498) sums to 0.005 and passes. Alpha is not
	/// compared.
	/// </summary>
	static void Near(Color expected, Color actual)
	{
		Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.01f, expected + " != " + actual);
	}

	[Theory]
	[InlineData(1, "press W")]
	[InlineData(0, "press W", "press W")]
	[InlineData(1, "press S")]
	[InlineData(0, "press S", "press S")]
	public void ColourPicksCycleAroundBothWays(int expected, params string[] keys)
	{
		Game.Boot();
		Game.Do("press Return", "wait 150", "press D");
		// The params keys are replayed after the stage-pick screen is reached. One press of either
		// W or S must give index 1, and two presses of the same key must give 0.
		Game.Do(keys);
		Assert.Equal(expected, GameObject.Find("StagePick_Festival").GetComponent<StagePickScript>().GetColorIndex());
	}

	[Fact]
	public void CopyStoreWritesTheStagesColourPicksAsXmlReadableBack()
	{
		Game.Boot();
		StagePickScript festival = GameObject.Find("StagePick_Festival").GetComponent<StagePickScript>();
		// CopyStore writes Festival.xml under persistentDataPath. The file is read back with
		// XmlSerializer, and the pairs are compared in order by their ToString text.
		new ColorPickContainer().CopyStore("Festival", festival.colorPicks);
		using (FileStream file = File.OpenRead(Path.Combine(Application.persistentDataPath, "Festival.xml")))
		{
			ColorPickContainer read = (ColorPickContainer)new XmlSerializer(typeof(ColorPickContainer)).Deserialize(file);
			Assert.Equal(festival.colorPicks.Select(p => p.ToString()), read.colorPicks.Select(p => p.ToString()));
		}
	}
}

public class BotTests
{
	[Fact]
	public void ABotHopsBetweenItsSpotsThenSeesAPlayerTurnsRedChargesAndKills()
	{
		CharacterControllerChambara player = Play.Instant()[0];
		BotBrain bot = ChambaraScenes.AddBot(1).GetComponent<BotBrain>();
		Host.Step(1);
		Vector3 spot = bot.transform.position;
		// After one step, the bot must stand exactly on the position of some object tagged
		// ScareCrowSpawn1.
		Assert.Contains(GameObject.FindGameObjectsWithTag("ScareCrowSpawn1"), s => s.transform.position == spot);
		float top = spot.y;
		// The loop's increment steps one frame after each body. It tracks the highest y over 60
		// frames, which must rise more than 1 unit above the spawn height.
		for (int i = 0; i < 60; i++, Host.Step(1)) top = Mathf.Max(top, bot.transform.position.y);
		Assert.True(top > spot.y + 1f, "the bot hops");
		// Waits at most 300 frames for the bot to be back at or below its spawn height and in
		// State 2.
		for (int i = 0; i < 300 && (bot.transform.position.y > spot.y || bot.State != 2); i++) Host.Step(1);
		// Zeroing the y component of forward before normalising keeps the player 8 units straight
		// ahead at the bot's own height.
		Vector3 ahead = Vector3.Scale(bot.transform.forward, new Vector3(1f, 0f, 1f)).normalized;
		player.transform.position = bot.transform.position + ahead * 8f;
		Host.Step(10);
		// Within ten frames of seeing the player, the bot must be in State 4. Its non-public
		// LerpTo field must hold the player's transform, its model must be red, and its
		// KillTrigger must be active.
		Assert.Equal(4, bot.State);
		Assert.Same(player.transform, Game.Get(bot, "LerpTo"));
		Assert.Equal(Color.red, bot.Model.GetComponent<SkinnedMeshRenderer>().material.color);
		Assert.True(bot.KillTrigger.activeSelf);
		Host.Step(60);
		Assert.False(player.isAlive);
		// Once the player dies, the bot leaves State 4 and turns back to white.
		Assert.NotEqual(4, bot.State);
		Assert.Equal(Color.white, bot.Model.GetComponent<SkinnedMeshRenderer>().material.color);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PracticeSpawnsHoppersAndStandingScarecrowsAndCountsEachCutDown(bool timed)
	{
		CharacterControllerChambara player = Play.Tutorial();
		// Setting completedTutorialFirstPass before StartScarecrow is part of the setup. Two steps
		// later, 2 hoppers and 3 stationary scarecrows must exist.
		Object.FindObjectOfType<TutorialUIController>().completedTutorialFirstPass = true;
		MatchManager.Instance.StartScarecrow();
		Host.Step(2);
		Assert.Equal(new[] { 2, 3 }, new[] { Object.FindObjectsOfType<HopperScarecrow>().Length, Object.FindObjectsOfType<StationaryScarecrow>().Length });
		DisplayDigits digits = Object.FindObjectOfType<TutorialUIController>().digits;
		if (timed) GameManager.Instance.mode = GameManager.GameMode.Timed;
		// Each cut moves the first Scarecrow2-tagged object 0.9 units in front of the player,
		// presses E and waits 90 frames. Untimed, cut 3 leaves 2 scarecrows and the ones digit
		// shows Digit_2. Timed, the count and the digit stay at 5.
		for (int cut = 1; cut <= 5; cut++)
		{
			GameObject scarecrow = GameObject.FindGameObjectsWithTag("Scarecrow2")[0];
			scarecrow.transform.position = player.transform.position + player.transform.forward * 0.9f;
			Game.Do("press E", "wait 90");
			Assert.Equal(timed ? 5 : 5 - cut, GameObject.FindGameObjectsWithTag("Scarecrow2").Length);
			Assert.Equal("Digit_" + (timed ? 5 : 5 - cut), digits.ones.sprite.name);
		}
		Game.Do("wait 150");
		// After 150 more frames, the match-end camera is active only in the untimed case.
		Assert.Equal(!timed, MatchManager.Instance.match_end_cam.activeSelf);
		Game.NoErrors();
	}
}

public class PsvrTests
{
	[Fact]
	public void TheBindingsHandAClipsSamplesOverAndUpdateCallsTheHandlerBack()
	{
		// The clip holds 480 mono samples at 48 kHz, a sine scaled by 0.5. It is reported with a
		// peak of 0.500.
		AudioClip clip = AudioClip.Create("tone", 480, 1, 48000, false);
		clip.SetData(Enumerable.Range(0, 480).Select(i => 0.5f * Mathf.Sin(i * 0.13f)).ToArray(), 0);
		int calls = 0;
		string last = null;
		// The handler counts its calls and keeps the last event and input joined by a space. It
		// returns 0.
		Main.eventHandler handler = (e, input) => { calls++; last = e + " " + input; return 0; };
		Main.InitialisePSVR("", "");
		Main.RegisterEventHandler(handler);
		Main.ProcessAudioClip(clip);
		Main.ProcessAudioClip(AudioClip.Create("silence", 10, 1, 48000, false));
		// Processing a clip makes no call by itself. The following UpdatePSVR delivers both
		// pending results in order, so the last one seen is the 10-sample silent clip.
		Assert.Equal(0, calls);
		Main.UpdatePSVR();
		Assert.Equal(2, calls);
		Assert.Equal("1 samples=10 peak=0.000", last);
		Main.ProcessAudioClip(clip);
		Main.UpdatePSVR();
		Assert.Equal("1 samples=480 peak=0.500", last);
		// A stereo clip reaches the plug-in as one mono sample a frame, its channels averaged.
		AudioClip stereo = AudioClip.Create("stereo", 240, 2, 48000, false);
		// The samples are interleaved left 0.5, right 0.3 for 240 frames, 480 values in all.
		// Averaging each frame gives 0.4, reported as peak=0.400 with samples=240.
		stereo.SetData(Enumerable.Range(0, 480).Select(i => i % 2 == 0 ? 0.5f : 0.3f).ToArray(), 0);
		Main.ProcessAudioClip(stereo);
		Main.UpdatePSVR();
		Assert.Equal("1 samples=240 peak=0.400", last);
		Main.ProcessAudioClip(clip);
		Main.TerminatePSVR();
		Main.UpdatePSVR();
		// There are 2 calls from the first update, 1 from the second and 1 from the third, making
		// 4. The clip processed just before TerminatePSVR adds none on the last update.
		Assert.Equal(4, calls);
		// Keeps the handler delegate reachable up to this point, so it cannot be collected while
		// the bindings may still call it.
		System.GC.KeepAlive(handler);
	}
}

public class CameraTests
{
	[Theory]
	[InlineData(1)]
	[InlineData(3)]
	public void EachPlayerGetsAViewportAndLayersOfItsOwn(int pads)
	{
		CharacterControllerChambara[] players = Play.Instant(pads);
		Assert.Equal(pads + 1, players.Length);
		// With two players each view is full height. With four, the views are half height and
		// stacked.
		float height = pads == 1 ? 1f : 0.5f;
		foreach (CharacterControllerChambara p in players)
		{
			int id = p.playerInfo.ID;
			bool left = PlayerTeamBitMask.GetTeamIndex(id) == 0;
			bool top = pads == 1 || id < PlayerTeamBitMask.GetTeammateID(id);
			Rect view = p.mainCamObj.GetComponent<Camera>().rect;
			// Left-team players get x 0 and the others x 0.5. With four players, the teammate with
			// the lower ID takes the top half. For example, a left-team player whose ID is below
			// its teammate's gets (0, 0.5, 0.5, 0.5).
			Assert.Equal(new[] { left ? 0f : 0.5f, top ? 1f - height : 0f, 0.5f, height }, new[] { view.x, view.y, view.width, view.height });
			int models = 0;
			// Builds the bits of the other three players' model layers. For ID 1, those are
			// PlayerModelLayer plus 0, 2 and 3. Only the 12 bits starting at PlayerModelLayer are
			// compared, so the player's own model layer must be clear.
			for (int other = 0; other < 4; other++) if (other != id) models |= 1 << (ChambaraScenes.PlayerModelLayer + other);
			Assert.Equal(models, p.mainCamObj.GetComponent<Camera>().cullingMask & (0xFFF << ChambaraScenes.PlayerModelLayer));
			// The weapon and UI cameras each see exactly one layer, offset by the player's ID, and
			// the first-person sword sits on that same weapon layer.
			Assert.Equal(1 << (ChambaraScenes.FirstPersonWeaponsLayer + id), p.mainCamObj.transform.Find("WeaponCamera").GetComponent<Camera>().cullingMask);
			Assert.Equal(1 << (ChambaraScenes.PlayerUILayer + id), p.mainCamObj.transform.Find("UICam").GetComponent<Camera>().cullingMask);
			Assert.Equal(ChambaraScenes.FirstPersonWeaponsLayer + id, p.mainCamObj.transform.Find("Arms/SwordParent/SwordFP").gameObject.layer);
		}
		Game.NoErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheMouseLooksAroundInvertedWhenAskedAndTheArmsFollowALittleLate(bool invert)
	{
		CharacterControllerChambara player = Play.Instant()[0];
		GameManager.Instance.invertedY[0] = invert;
		// The flag alone is not asserted. updateInverted is called after setting it, before any
		// mouse input.
		MatchManager.Instance.updateInverted();
		Transform view = player.mainCamObj.transform;
		Game.Do("mouse 0 20", "wait 30");
		Assert.Equal(invert, view.forward.y < -0.1f);
		Assert.Equal(!invert, view.forward.y > 0.1f);
		Game.Do("mouse 40 0");
		float yaw = player.transform.eulerAngles.y, arms = view.Find("Arms").eulerAngles.y;
		// Right after a 40-unit horizontal mouse move, the body has turned more than 5 degrees and
		// the arms trail by more than half a degree.
		Assert.True(yaw > 5f && arms < yaw - 0.5f, "the body turns right, the arms lag");
		Game.Do("wait 60");
		// After 60 more frames, the arms' yaw must match the body's to one decimal place.
		Assert.Equal(player.transform.eulerAngles.y, view.Find("Arms").eulerAngles.y, 1);
		Game.NoErrors();
	}

	[Fact]
	public void AKilledPlayersCameraOrbitsItsGhostAndTheFinalHitTurnsTheBulletCam()
	{
		CharacterControllerChambara[] players = Play.Instant();
		Transform view = players[1].mainCamObj.transform, body = view.parent;
		Vector3 seat = view.localPosition;
		players[1].transform.position = players[0].transform.position + players[0].transform.forward;
		// Player 1 is placed one unit in front of player 0 before E is pressed. Its camera then
		// loses its parent and faces the Ghost child, within about 8 degrees, since the dot
		// product exceeds 0.99.
		Game.Do("press E", "wait 60");
		Assert.Null(view.parent);
		Transform ghost = players[1].transform.Find("Ghost");
		Assert.True(Vector3.Dot(view.forward, (ghost.position - view.position).normalized) > 0.99f);
		Game.Do("wait 300");
		Assert.True(players[1].isAlive);
		Assert.Same(body, view.parent);
		// After respawning, the camera is back under its original parent at its original local
		// position.
		Assert.Equal(seat, view.localPosition);

		// The score is set one below victory_num, so this kill is the final hit. After it, the
		// bullet camera turns 10 degrees over 60 frames, and later it is inactive with timeScale
		// back at 1.
		MatchManager.Instance.player1_score = MatchManager.Instance.victory_num - 1;
		players[1].transform.position = players[0].transform.position + players[0].transform.forward;
		Game.Do("press E", "wait 10");
		GameObject bulletCam = GameObject.Find("BulletTimeCam(Clone)");
		float turn = bulletCam.transform.eulerAngles.y;
		Game.Do("wait 60");
		Assert.Equal(turn + 10f, bulletCam.transform.eulerAngles.y, 1);
		Game.Do("wait 600");
		Assert.False(bulletCam.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Game.NoErrors();
	}

	[Fact]
	public void IsoCameraKeysTurnItAndARopeCarriesItsLanternSwingsWithAPlayerAndComesBack()
	{
		CharacterControllerChambara player = Play.Instant()[0];
		Transform iso = GameObject.Find("IsoCameraPivot").transform;
		Game.Do("hold Z", "wait 59", "release Z");
		// Holding Z for 59 frames leaves the pivot at a yaw of 10. Holding Shift with X then
		// reaches 310, which is 10 − 60 wrapped through 0.
		Assert.Equal(10f, iso.eulerAngles.y, 1);
		Game.Do("hold LeftShift", "hold X", "wait 59", "release X", "release LeftShift");
		Assert.Equal(310f, iso.eulerAngles.y, 1);

		Rigidbody rope = GameObject.Find("Rope").GetComponent<Rigidbody>();
		// The lantern hangs from the rope through a FixedJoint, so moving the rope moves the
		// lantern.
		Assert.Same(rope, GameObject.Find("Lantern(Clone)").GetComponent<FixedJoint>().connectedBody);
		// A jump through the rope pushes it up; its spring brings it back, the lantern with it.
		Vector3 hung = rope.transform.position;
		// The player is placed under the rope at height 1, facing forward. It then jumps through
		// the rope.
		MatchTests.Place(player, new Vector3(hung.x, 1f, hung.z), Vector3.forward);
		Game.Do("wait 30", "press Space", "wait 20");
		Assert.True(rope.transform.position.y > hung.y + 2f, "the rope swings away with the player's push");
		Game.Do("wait 600");
		// After 600 frames, both the rope and the lantern must be within 0.2 units of the rope's
		// starting position.
		Assert.True(Vector3.Distance(rope.transform.position, hung) < 0.2f, "the rope comes back");
		Assert.True(Vector3.Distance(GameObject.Find("Lantern(Clone)").transform.position, hung) < 0.2f);
		Game.NoErrors();
	}

	[Fact]
	public void EndTourMiniStagesRiseAndShrinkToTheirPlace()
	{
		Play.Instant();
		Application.LoadLevel(ChambaraScenes.EndTourScene);
		Host.Step(600);
		foreach (EndTourMiniStage mini in Object.FindObjectsOfType<EndTourMiniStage>())
		{
			// After 600 frames, each mini stage sits at its second target height to one decimal
			// place and at its final x scale to two decimal places.
			Assert.Equal(mini.TargetPositions[1].y, mini.transform.position.y, 1);
			Assert.Equal(mini.finalScale.x, mini.transform.localScale.x, 2);
		}
		Game.NoErrors();
	}

	[Fact]
	public void CreditsPagesSwapWithLAnd9ReloadsTheBootScene()
	{
		Game.Boot();
		// Three D presses without W, then Return, lead to the credits scene, unlike the tutorial
		// path.
		Game.Do("press D", "press D", "press D", "press Return", "wait 300");
		Assert.Equal(ChambaraScenes.CreditsScene, Application.loadedLevelName);
		SpriteRenderer page = GameObject.Find("CreditsPages").GetComponent<SpriteRenderer>();
		Assert.Null(GameObject.Find("SnarePivot"));
		Game.Do("press L");
		Assert.Equal("Credits_2", page.sprite.name);
		// Three L presses in all end on Credits_1.
		Game.Do("press L", "press L");
		Assert.Equal("Credits_1", page.sprite.name);
		Game.Do("press 9", "wait 300");
		Assert.Equal(ChambaraScenes.BootScene, Application.loadedLevelName);
		// Pressing 9 reloads the boot scene. There, the non-public menuProgress field of
		// MainMenuController reads main.
		Assert.Equal("main", Game.Get(Object.FindObjectOfType<MainMenuController>(), "menuProgress").ToString());
		Game.NoErrors();
	}
}
