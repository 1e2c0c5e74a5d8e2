// The rules a match rests on: teams and partners, scoring and victory, clash versus kill, respawn points, jumps.
using System.Linq;
using BelvaNo.Configuration;
using UnityEngine;
using Xunit;
using static MatchTests;

public class MatchRulesTests
{
	/// <summary>
	/// Each row gives every slot's team, then the expected partner of player 0, teammate of player
	/// 0, first player of team 1, and partner of the last player, with -1 for none; for { 0, 0, 1,
	/// 1 }, player 0's partner is 1, team 1 starts at player 2, and player 3's partner is 2.
	/// </summary>
	[Theory]
	[InlineData(new[] { 0, 1 }, -1, 0, 1, -1)]
	[InlineData(new[] { 0, 1, 0, 1 }, 2, 2, 1, 1)]
	[InlineData(new[] { 1, 0, 0, 1 }, 3, 3, 0, 0)]
	[InlineData(new[] { 0, 0, 1, 1 }, 1, 1, 2, 2)]
	public void TeamsGivePartnersTeammatesAndEachTeamsFirstPlayer(int[] teams, int partnerOf0, int teammateOf0, int firstOfTeam1, int partnerOfLast)
	{
		GameSettings.PlayerCount.value = teams.Length;
		PlayerTeamBitMask.Reset();
		for (int i = 0; i < teams.Length; i++) PlayerTeamBitMask.AddPlayer(i, teams[i]);
		Assert.Equal(partnerOf0, PlayerTeamBitMask.GetPartner(0));
		Assert.Equal(teammateOf0, PlayerTeamBitMask.GetTeammateID(0));
		Assert.Equal(firstOfTeam1, PlayerTeamBitMask.GetPlayerIndex(1));
		// Slot 3 counts as set only in the four-player rows, while slot 1 is set in every row.
		Assert.Equal(teams.Length == 4, PlayerTeamBitMask.IsPlayerIndexSet(3));
		Assert.True(PlayerTeamBitMask.IsPlayerIndexSet(1));
		// The slots nobody plays are on no team: a lone player of the right team has no partner.
		int last = teams.Length - 1;
		Assert.Equal(partnerOfLast, PlayerTeamBitMask.GetPartner(last));
		// With no partner, the teammate ID is the player's own index: in row { 0, 1 }, player 1's
		// teammate is 1.
		Assert.Equal(partnerOfLast == -1 ? last : partnerOfLast, PlayerTeamBitMask.GetTeammateID(last));
		Assert.True(PlayerTeamBitMask.IsValidPlayerConfiguration());
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void ATeamsPointsShowItsMatchPointAndTheLimitWinsTheMatch(int team)
	{
		// One pad and three kills give a 1v1 match that ends at the third point.
		MatchManager mm = Start(1, 3);
		SpriteRenderer sign = team == 1 ? mm.UI.LeftMatchPoint : mm.UI.RightMatchPoint;
		ScoreboardUI losers = team == 1 ? mm.UI.p2scoreboard_right : mm.UI.p2scoreboard_left;
		mm.incrementScore(team, 0);
		// The first point shows on pip index 2 of the other side's board, not on index 1.
		Assert.Equal(2, losers.pips[2].GetComponent<Animator>().GetInteger("State"));
		Assert.Equal(0, losers.pips[1].GetComponent<Animator>().GetInteger("State"));
		Assert.False(sign.gameObject.activeSelf);
		// MatchPoint(1) is called by hand; the scorer's sign is up only after its second point of
		// three.
		mm.MatchPoint(1);
		mm.incrementScore(team, 0);
		Assert.True(sign.gameObject.activeSelf);
		// An answering point leaves the opponent's sign off and, at 2–1, the match still running.
		mm.incrementScore(3 - team, 1);
		Assert.False((team == 1 ? mm.UI.RightMatchPoint : mm.UI.LeftMatchPoint).gameObject.activeSelf);
		Assert.False(mm.matchEnd);
		// The replay's point count is taken before the winning point, so the next assert shows
		// that ending the match adds exactly one point.
		int points = mm.GetComponent<ReplayTracker>().RData.Count();
		mm.incrementScore(team, 0);
		Assert.True(mm.matchEnd);
		Assert.Equal(points + 1, mm.GetComponent<ReplayTracker>().RData.Count());
		mm.VictoryCheck();
		MatchEndMenu menu = mm.match_end_cam.GetComponent<MatchEndMenu>();
		Assert.True(menu.enabled);
		// The menu's private didRightWin is true only in the row where team 2 won.
		Assert.Equal(team == 2, Game.Get(menu, "didRightWin"));
		Game.NoErrors();
	}

	/// <summary>
	/// Both players start 12 apart and walk toward each other, and the rows differ only in walking
	/// frames: after 18 the slashes clash and nobody scores, after 26 the victim dies and one point
	/// is scored.
	/// </summary>
	[Theory]
	[InlineData(18, true)]
	[InlineData(26, false)]
	public void SlashesThatMeetClashAndKnockBothBackASlashOnAnIdleOpponentKills(int walkFrames, bool clash)
	{
		MatchManager mm = Start(1, 5);
		CharacterControllerChambara k = P(0), v = P(1);
		Face(k, v, new Vector3(0f, 1f, -6f), 12f);
		// The keyboard (W, E) and pad 0 (stick up, Action3) walk and slash on the same frames, so
		// both players act in step.
		Game.Do("wait 5", "hold W", "stick 0 left 0 1", "wait " + walkFrames, "hold E", "padhold 0 Action3", "release W", "stick 0 left 0 0", "release E", "padrelease 0 Action3", "wait 30");
		Assert.Equal(clash, Game.Get(k, "clashing"));
		Assert.Equal(clash, Game.Get(v, "clashing"));
		Assert.Equal(clash, v.isAlive);
		Assert.Equal(clash ? 0 : 1, mm.player1_score + mm.player2_score);
		// After a clash they end more than 20 apart although they started 12 apart and walked
		// closer.
		if (clash) Assert.True(Vector3.Distance(k.transform.position, v.transform.position) > 20f);
		Game.NoErrors();
	}

	[Fact]
	public void TheShurikenDropsOffTheThrowersPartnerWithoutSnaringHim()
	{
		// Three pads give four players in two teams, so player 0 has a partner to throw at.
		Start(3, 5);
		CharacterControllerChambara k = P(0), mate = P(PlayerTeamBitMask.GetPartner(0));
		Face(k, mate, new Vector3(0f, 1f, -4f), 8f);
		// RightShift, the turn key's alternate, aims and throws as Mouse1 does.
		Game.Do("wait 5", "hold RightShift", "wait 50", "release RightShift", "wait 10");
		SherukinProjectile shuriken = Object.FindObjectOfType<SherukinProjectile>();
		// The shuriken is no longer live yet the partner is not snared: it dropped off him.
		Assert.False(shuriken.isLive);
		Assert.False((bool)Game.Get(mate, "snared"));
		Game.NoErrors();
	}

	[Theory]
	[InlineData(15f, 15f, -20f, -20f)]
	[InlineData(-15f, -17f, 20f, 20f)]
	public void TheDeadFlyToTheRespawnPointFarthestFromAllPlayersWhichRestsTenSeconds(float x, float z, float spawnX, float spawnZ)
	{
		Start(1, 5);
		CharacterControllerChambara k = P(0), v = P(1);
		// The kill happens at (x, z): from (15, 15) the chosen point is (-20, -20), and from (-15,
		// -17) it is (20, 20), each the point farthest from the players.
		Face(k, v, new Vector3(x, 1f, z), 2.5f);
		Game.Do("press E", "wait 60");
		Vector3 end = (Vector3)Game.Get(((GameObject)Game.Get(v, "ghost")).GetComponent<GhostControl>(), "end");
		Assert.Equal(new Vector3(spawnX, 1.5f, spawnZ), end);
		GameObject point = GameObject.FindObjectsOfType<GameObject>().Single(g => g.name.StartsWith("SpawnPoint") && g.transform.position == end);
		// While it rests the chosen point is untagged, and five other points still carry the
		// Respawn tag.
		Assert.Equal("Untagged", point.tag);
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("Respawn").Length);
		// The tag returns after 60 + 560 = 620 frames, about 10.3 seconds at the default 1/60
		// second a frame.
		Game.Do("wait 560");
		Assert.Equal("Respawn", point.tag);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(0f, false)]
	[InlineData(29.3f, true)]
	public void SpaceJumpsFromTheGroundAndInTheAirOnlyOffAWall(float x, bool wallJump)
	{
		Start(1, 5);
		CharacterControllerChambara k = P(0);
		// At x = 29.3 a wall is within reach, which is why only that row expects a wall jump.
		Place(k, new Vector3(x, 1f, 0f), Vector3.forward);
		Rigidbody body = k.GetComponent<Rigidbody>();
		Game.Do("wait 30", "press Space");
		Assert.True(body.velocity.y > 24f);
		Game.Do("wait 20");
		// The upward speed 20 frames after the ground jump is kept, so the air press can be judged
		// by whether it raises that speed.
		float rising = body.velocity.y;
		Game.Do("press Space");
		// A wall jump sets x velocity to -8.5, while at x = 0 the air press leaves x at 0 and adds
		// no lift.
		Assert.Equal(wallJump ? -8.5f : 0f, body.velocity.x, 2);
		Assert.Equal(wallJump, body.velocity.y > rising);
		Game.NoErrors();
	}
}
