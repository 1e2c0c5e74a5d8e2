// Jobs 9, 10 and 16: a match from instant play (keyboard = player 0, pads = players 1..3), the shuriken, the replay.
// The players are put face to face by hand (a test's setup); slashes, throws and all that follows are the game's.
using System.Linq;
using BelvaNo.Player;
using Chambara.Example;
using UnityEngine;
using Xunit;

public class MatchTests
{
	/// <summary>Boots, connects the pads, sets the kills a match needs, and starts an instant match.</summary>
	internal static MatchManager Start(int pads, int kills)
	{
		// Boot runs only 60 frames here; the 330 frames after D (the instant tile) and Return
		// bring up the match.
		Game.Boot(60);
		// The kill count is set before the match starts, so that match plays to it.
		GameManager.Instance.matchKillNumber = kills;
		// Each connect adds a pad after the keyboard, giving pads + 1 players.
		for (int i = 0; i < pads; i++) Game.Do("connect Xbox 360 Controller");
		Game.Do("press D", "press Return", "wait 330");
		return MatchManager.Instance;
	}

	internal static CharacterControllerChambara P(int id) { return PlayerManager.Instance.playerObjects[id].GetComponent<CharacterControllerChambara>(); }

	/// <summary>Puts a at the point looking along +z and b gap ahead of it looking back.</summary>
	internal static void Face(CharacterControllerChambara a, CharacterControllerChambara b, Vector3 at, float gap)
	{
		Place(a, at, Vector3.forward);
		Place(b, at + Vector3.forward * gap, -Vector3.forward);
	}

	internal static void Place(CharacterControllerChambara c, Vector3 at, Vector3 look)
	{
		// Zeroing the velocity stops motion from before the move from carrying the character on
		// from its new spot.
		c.transform.position = at;
		c.transform.forward = look;
		c.GetComponent<Rigidbody>().velocity = Vector3.zero;
		c.GetComponentInChildren<SimpleSmoothMouseLook>().setLookDirection(Vector3.zero);
	}

	/// <summary>Runs frames until the player is back from the dead and no longer invulnerable.</summary>
	internal static void WaitReady(CharacterControllerChambara c)
	{
		// At most 40 waits of 30 frames (1200 frames), so a player who never recovers ends the
		// loop instead of hanging, and the asserts after it fail.
		for (int i = 0; i < 40 && !(c.isAlive && !(bool)Game.Get(c, "isInvulnerable")); i++) Game.Do("wait 30");
	}

	/// <summary>
	/// Team 1 reads player1_score; any other team reads player2_score.
	/// </summary>
	static int Score(MatchManager mm, int team) { return team == 1 ? mm.player1_score : mm.player2_score; }

	[Fact]
	public void OneVsOneIsWonByTheFinalHitThenQuitsToTheTitle()
	{
		MatchManager mm = Start(1, 2);
		CharacterControllerChambara k = P(0), v = P(1);
		Vector3[] spawns = GameObject.FindGameObjectsWithTag("Respawn").Select(s => s.transform.position).ToArray();
		foreach (CharacterControllerChambara c in new[] { k, v })
		{
			// Spawns are compared in x and z only, as a sum of absolute differences under 0.01, so
			// height is ignored.
			Assert.Contains(spawns, s => Mathf.Abs(s.x - c.transform.position.x) + Mathf.Abs(s.z - c.transform.position.z) < 0.01f);
			Rect view = c.transform.Find("Main Camera").GetComponent<Camera>().rect;
			// In 1v1 each camera is half the screen wide: x 0 for team 1 and 0.5 for team 2.
			Assert.Equal((c.PlayerTeam - 1) * 0.5f, view.x);
			Assert.Equal(0.5f, view.width);
			Assert.Equal(Modifiers.Plumage.Default, c.GetComponent<ModifierManager>().myModifier.plumage);
		}
		SpriteRenderer matchPoint = k.PlayerTeam == 1 ? mm.UI.LeftMatchPoint : mm.UI.RightMatchPoint;

		Face(k, v, Vector3.up, 2.5f);
		Game.Do("press E", "wait 10");
		Assert.False(v.isAlive);
		Assert.True(((PlayerDeathController)Game.Get(v, "deathDummy")).gameObject.activeSelf);
		// With two kills to win, the first kill puts the striker's side at match point.
		Assert.Equal(1, Score(mm, k.PlayerTeam));
		Assert.Equal(0, Score(mm, v.PlayerTeam));
		Assert.True(matchPoint.gameObject.activeSelf);
		Game.Do("wait 60");
		// The burst spreads and falls (the feathers pass through each other and the players); the paint sticks to the ground.
		Vector3[] burst = Object.FindObjectsOfType<FeatherScript>().Select(f => f.transform.position).ToArray();
		Assert.True(burst.Max(f => Vector3.Distance(f, burst[0])) > 1f);
		Assert.All(Object.FindObjectsOfType<FastFeather>(), f => Assert.True(f.transform.position.y < 0.2f));
		GameObject ghost = (GameObject)Game.Get(v, "ghost");
		Assert.True(ghost.activeSelf);
		Assert.All(ghost.transform.Find("Cube").GetComponent<Renderer>().sharedMaterials, m => Assert.StartsWith("Transparent", m.name));
		// The names have faded; their outlines stay black.
		Assert.All(GameObject.Find("Player1NameTwoPlayer").transform.Cast<Transform>(), t => Assert.Equal(0f, t.GetComponent<MeshRenderer>().material.color.r + t.GetComponent<MeshRenderer>().material.color.g));
		Vector3 landing = (Vector3)Game.Get(ghost.GetComponent<GhostControl>(), "end");
		// The ghost's landing is read before the respawn, so the victim can be checked to stand
		// there to one decimal place in x and z.
		WaitReady(v);
		Assert.False(ghost.activeSelf);
		Assert.Equal(landing.x, v.transform.position.x, 1);
		Assert.Equal(landing.z, v.transform.position.z, 1);

		Face(k, v, Vector3.up, 2.5f);
		Game.Do("press E", "wait 20");
		// Twenty frames after the final kill, time runs at 0.05 of normal, and the sign and
		// match-end camera are still off.
		Assert.Equal(0.05f, Time.timeScale, 3);
		Assert.False(matchPoint.gameObject.activeSelf);
		Assert.False(mm.match_end_cam.activeSelf);
		MatchEndMenu menu = mm.match_end_cam.GetComponent<MatchEndMenu>();
		// Single frames, up to 900, until the end menu is enabled.
		for (int i = 0; i < 900 && !menu.enabled; i++) Game.Do("wait 1");
		// A choice before the menu's input delay is over is not taken.
		Game.Do("press Return");
		Assert.False((bool)Game.Get(menu, "selectionMade"));
		Game.Do("wait 300");
		// By then time runs at normal speed again, and the menu lists Next and Quit.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(menu.enabled);
		Assert.Equal(k.PlayerTeam == 2, Game.Get(menu, "didRightWin"));
		Assert.Contains("\"Next\"", Game.Screen());
		Assert.Contains("\"Quit\"", Game.Screen());
		// Quit, then W: once chosen, the choice stays.
		Game.Do("press S", "press Return", "press W", "wait 200");
		Assert.Equal(ChambaraScenes.TitleScene, Application.loadedLevelName);
		Game.NoErrors();
	}

	[Fact]
	public void BurstFeathersFallAsFastAtAnyFrameRate()
	{
		Start(1, 5);
		Face(P(0), P(1), Vector3.up, 2.5f);
		Game.Do("press E", "wait 2");
		FeatherScript feather = Object.FindObjectsOfType<FeatherScript>().First();
		// Lifting the feather to y 100 leaves it room to fall through both measured spans.
		feather.transform.position = new Vector3(0f, 100f, 0f);
		Game.Do("wait 90");
		// Through one whole swing, at 60 then at 120 frames a second.
		float[] fallen = new float[2];
		try
		{
			for (int i = 0; i < 2; i++)
			{
				Host.FrameTime = 1f / (60 * (i + 1));
				float y = feather.transform.position.y;
				// Half a period is π / swingSpeed seconds divided by the frame time; with
				// swingSpeed π that is one second, so 60 frames at 60 fps and 120 at 120 fps.
				Host.Step(Mathf.RoundToInt(Mathf.PI / feather.swingSpeed / Host.FrameTime));
				fallen[i] = y - feather.transform.position.y;
			}
		}
		finally
		{
			// Host is static and shared by every test, so the 1/60 frame time is restored even
			// when a step throws.
			Host.FrameTime = 1f / 60f;
		}
		Assert.True(feather.falling && fallen[0] > 1f);
		// At 120 fps the feather must fall within 3% of its 60 fps distance.
		Assert.InRange(fallen[1], fallen[0] * 0.97f, fallen[0] * 1.03f);
		Game.NoErrors();
	}

	[Fact]
	public void TwoVsTwoSplitsTheScreenInFourAndScoresForTheKillersTeam()
	{
		MatchManager mm = Start(3, 1);
		Assert.Equal(4, mm.player_count);
		// Four players with a kill number of 1 still give victory_num 2.
		Assert.Equal(2, mm.victory_num);
		for (int i = 0; i < 4; i++)
		{
			Rect view = P(i).transform.Find("Main Camera").GetComponent<Camera>().rect;
			Assert.Equal((P(i).PlayerTeam - 1) * 0.5f, view.x);
			Assert.Equal(0.5f, view.width);
			// Half width and half height make quarter views, and x is taken from the team, so
			// teammates share a column.
			Assert.Equal(0.5f, view.height);
		}
		// The team camera of player 2 shows its partner slot's model: player 0's layer, P1PlayerModel.
		int teamMask = ((Camera)Game.Get(P(2), "t_cam")).cullingMask;
		Assert.NotEqual(0, teamMask & (1 << LayerMask.NameToLayer("P1PlayerModel")));
		Assert.Equal(0, teamMask & (1 << 31));

		// The victim's teammate stands nearer to it than the striker: the kill is still the striker's.
		CharacterControllerChambara k = P(0), v = Enumerable.Range(1, 3).Select(P).First(c => c.PlayerTeam != k.PlayerTeam);
		CharacterControllerChambara w = Enumerable.Range(1, 3).Select(P).First(c => c != v && c.PlayerTeam == v.PlayerTeam);
		Face(k, v, Vector3.up, 2.5f);
		// w stands 1.5 beside v while k is 2.5 in front of it, so w is the player nearest to v.
		Place(w, v.transform.position + Vector3.right * 1.5f, Vector3.forward);
		Game.Do("press E", "wait 20");
		Assert.False(v.isAlive);
		ReplayData data = mm.GetComponent<ReplayTracker>().RData;
		// All the replay points together hold a single death event, and its killer is player 0.
		Assert.Equal(0, Enumerable.Range(0, data.Count()).SelectMany(i => data.Get(i).Events).OfType<DeathEventData>().Single().killerPlayer);
		Assert.Equal(1, Score(mm, k.PlayerTeam));
		ScoreboardUI board = k.PlayerTeam == 1 ? mm.UI.p4scoreboard_left : mm.UI.p4scoreboard_right;
		// After one kill only the first pip of the striker's board is active.
		Assert.Equal(board.pip_active, board.pips[0].sprite);
		Assert.Equal(board.pip_deactive, board.pips[1].sprite);
		Assert.True((k.PlayerTeam == 1 ? mm.UI.LeftMatchPoint : mm.UI.RightMatchPoint).gameObject.activeSelf);
		Game.NoErrors();
	}

	[Fact]
	public void TheShurikenEnsnaresTheOpponentItReachesLandsAndIsPickedUpAgain()
	{
		Start(1, 5);
		CharacterControllerChambara k = P(0), v = P(1);
		Face(k, v, new Vector3(0f, 1f, -4f), 8f);
		// Mouse1 is held 50 frames to aim, and its release throws at v, 8 ahead.
		Game.Do("wait 5", "hold Mouse1", "wait 50", "release Mouse1", "wait 10");
		Assert.True((bool)Game.Get(v, "snared"));
		Assert.Equal(4f, Game.Get(v, "walkSpeed"));
		Assert.True(((GameObject)Game.Get(v, "myStars")).activeSelf);
		Assert.Same(GameManager.Instance.GetComponent<ColorSwitcher>()._deadMaterial, ((GameObject)Game.Get(v, "model")).GetComponent<Renderer>().sharedMaterial);
		Assert.NotEqual(0f, Game.Get(Game.Get(v, "myScreenPunch"), "punchTimer"));
		SherukinProjectile shuriken = Object.FindObjectOfType<SherukinProjectile>();
		Assert.False(shuriken.isLive);
		// The thrower holds no shuriken while it lies on the ground; walking onto it (W held 60
		// frames) removes it and gives it back.
		Assert.Equal(0, k.returnSnareCount());
		Game.Do("wait 60");
		Assert.True(shuriken.transform.position.y < 0.5f);
		Game.Do("hold W", "wait 60", "release W");
		Assert.Null(Object.FindObjectOfType<SherukinProjectile>());
		Assert.Equal(1, k.returnSnareCount());
		Game.NoErrors();
	}

	[Fact]
	public void TheReplayRecordsEachPlayerAndDeathAndPlaysThemBackWithFeathers()
	{
		MatchManager mm = Start(1, 1);
		CharacterControllerChambara k = P(0), v = P(1);
		// Waiting 120 frames first gives the replay several points before the kill.
		Game.Do("wait 120");
		Face(k, v, Vector3.up, 2.5f);
		Game.Do("press E", "wait 5");
		ReplayData data = mm.GetComponent<ReplayTracker>().RData;
		int points = data.Count();
		// The range allows one point per 0.2 to 0.22 seconds: after 7 seconds of level time, 31 to
		// 36 points.
		Assert.InRange(points, (int)(Time.timeSinceLevelLoad / 0.22f), (int)(Time.timeSinceLevelLoad / 0.2f) + 1);
		Assert.Equal(2, data.Get(points - 1).playerPosition.Length);
		// The kill lands in the last point, which also holds both players' positions.
		DeathEventData death = (DeathEventData)data.Get(points - 1).Events.Single();
		Assert.Equal(1, death.deadPlayer);
		Assert.Equal(0, death.killerPlayer);
		// After 900 more frames the replay plays, with one ReplayCharacter clone per player.
		Game.Do("wait 900");
		GameObject[] models = Object.FindObjectsOfType<GameObject>().Where(g => g.name == "ReplayCharacter(Clone)").ToArray();
		Assert.Equal(2, models.Length);
		var seen = new System.Collections.Generic.HashSet<Vector3>();
		int feathers = 0;
		// Eighty samples two frames apart collect model 0's positions and the most feathers seen
		// at once.
		for (int i = 0; i < 80; i++)
		{
			Game.Do("wait 2");
			seen.Add(models[0].transform.position);
			feathers = Mathf.Max(feathers, Object.FindObjectsOfType<GameObject>().Count(g => g.name == "ReplayFeather(Clone)"));
		}
		// Playback passes through the second recorded point and the last one.
		Assert.Contains(data.Get(1).playerPosition[0], seen);
		Assert.Contains(data.Get(points - 1).playerPosition[0], seen);
		Assert.Equal(75, feathers);
		Game.NoErrors();
	}
}
