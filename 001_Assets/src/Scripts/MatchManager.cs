using System.Collections;

using BelvaNo.Configuration;
using BelvaNo.Player;

using UnityEngine;

/// <summary>
/// The match driver of a stage scene (the GameObject "MatchManager", with ReplayTracker beside it and
/// Settings.PauseController on a child): sets up the HUD, keeps the team scores, shows match point,
/// ends the match at the score limit with the match end menu and its replay, holds the pause flag
/// the players read, and runs the tutorial's scarecrows. PlayerManager spawns the players.
/// </summary>
public class MatchManager : MonoBehaviour
{
	/// <summary>
	/// The match manager of the loaded stage.
	/// </summary>
	public static MatchManager Instance { get; private set; }

	public MatchUI UI;
	/// <summary>
	/// The match end camera, carrying MatchEndMenu.
	/// </summary>
	public GameObject match_end_cam;

	[SerializeField]
	private GameObject hopperScarecrowPrefab;
	[SerializeField]
	private GameObject stationaryScarecrowPrefab;
	[SerializeField]
	private int hopperScarecrowCount = 2;
	[SerializeField]
	private int stationaryScarecrowCount = 3;

	public int player_count;
	public bool matchEnd = false;
	public bool allowPause = true;
	public bool canDisconnectQuit = true;

	public int player1_score = 0;
	public int player2_score = 0;
	public int victory_num;

	private GameManager GM;
	private bool paused = false;
	private bool matchPointPending = false;
	private int[] playerKills = new int[4];
	private bool scarecrowsStarted = false;
	private int scarecrowsLeft = 0;

	void Awake()
	{
		Instance = this;
		GM = GameManager.Instance;
		player_count = GameSettings.PlayerCount.value;
		victory_num = GameSettings.ScoreLimit.value;
	}

	void Start()
	{
		ColorSwitcher colors = GM.GetComponent<ColorSwitcher>();
		UI.SetupScoreUI(player_count, victory_num, GM.mode, colors._PlayerBlack.color, colors._PlayerWhite.color, colors._deadMaterial.color);
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Whether the match is paused (pause menu, disconnect, skip or quit): the players take no input.
	/// </summary>
	public bool isPaused()
	{
		return paused;
	}

	/// <summary>
	/// Sets the pause flag; PauseController sets the time scale itself.
	/// </summary>
	public void TogglePause(bool pause)
	{
		paused = pause;
	}

	/// <summary>
	/// A player died: one point for the other team (team 1 left, team 2 right), one kill for the
	/// nearest opponent (killerIndex); the HUD shows it. The winning point stops the replay recording.
	/// </summary>
	public void incrementScore(int team, int killerIndex)
	{
		playerKills[killerIndex]++;

		int score;
		if (team == 1)
		{
			player1_score++;
			score = player1_score;
		}
		else
		{
			player2_score++;
			score = player2_score;
		}
		UI.updateScore(team, score);

		if (matchPointPending && score == victory_num - 1)
		{
			if (team == 1)
			{
				UI.LeftMatchPoint.gameObject.SetActive(true);
			}
			else
			{
				UI.RightMatchPoint.gameObject.SetActive(true);
			}
		}
		matchPointPending = false;

		if (score >= victory_num && !matchEnd)
		{
			matchEnd = true;
			GetComponent<ReplayTracker>().CreateFinalStatePoint();
		}
	}

	/// <summary>
	/// Called by a player whose kill, about to be scored, brings his team to one kill from victory
	/// (2 in a four-player match, 1 otherwise); that kill's incrementScore shows the match point
	/// on the scoring team's side.
	/// </summary>
	public void MatchPoint(int teamSize)
	{
		matchPointPending = true;
	}

	/// <summary>
	/// Hides both match point signs (the final hit has landed).
	/// </summary>
	public void DisableMatchPoints()
	{
		UI.LeftMatchPoint.gameObject.SetActive(false);
		UI.RightMatchPoint.gameObject.SetActive(false);
	}

	/// <summary>
	/// After the final hit's bullet time: the team that reached the score limit wins the match.
	/// </summary>
	public void VictoryCheck()
	{
		if (player1_score >= victory_num)
		{
			EndMatch(1, false);
		}
		else if (player2_score >= victory_num)
		{
			EndMatch(2, false);
		}
	}

	/// <summary>
	/// The player slot (0-3) that nobody plays, or -1 when all four are in the match.
	/// </summary>
	public int getDisabledPlayer()
	{
		for (int i = 0; i < 4; i++)
		{
			if (!PlayerTeamBitMask.IsPlayerIndexSet(i))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Applies GameManager.invertedY to every player's look.
	/// </summary>
	public void updateInverted()
	{
		foreach (GameObject player in PlayerManager.Instance.playerObjects)
		{
			if (player != null)
			{
				player.GetComponent<CharacterControllerChambara>().updateInverted();
			}
		}
	}

	/// <summary>
	/// Stops every player's pad vibration.
	/// </summary>
	public void disableAllVibration()
	{
		foreach (GameObject player in PlayerManager.Instance.playerObjects)
		{
			if (player != null)
			{
				player.GetComponent<CharacterControllerChambara>().SetVibration(0);
			}
		}
	}

	/// <summary>
	/// The pause menu's Skip in timed practice: the practice ends and the real match starts.
	/// </summary>
	public void DoSkipTut()
	{
		GM.EndTutorial();
	}

	/// <summary>
	/// Leaves the match for the title (pause menu Quit, or Start while a pad is disconnected): waits
	/// the given times (delay, fade, hold), then ends the tour as the match end menu's Quit does.
	/// </summary>
	public IEnumerator TransitionToQuit(float delay, float fadeTime, float holdTime)
	{
		allowPause = false;
		yield return new WaitForSeconds(delay + fadeTime + holdTime);
		GM.tourStages.Clear();
		GM.isTour = true;
		GM.LoadNextInTour();
	}

	/// <summary>
	/// The tutorial's first pass is done (each player's TutorialUIController calls this; the first
	/// call counts): the scarecrows of the first player's opponent team appear.
	/// </summary>
	public void StartScarecrow()
	{
		if (scarecrowsStarted)
		{
			return;
		}
		scarecrowsStarted = true;

		int team = (PlayerTeamBitMask.GetTeamIndex(0) == 0) ? 2 : 1;
		SpawnHopperScarecrow(hopperScarecrowCount, team);
		SpawnStationaryScarecrow(stationaryScarecrowCount, team);
		scarecrowsLeft = hopperScarecrowCount + stationaryScarecrowCount;

		if (GM.mode == GameManager.GameMode.Endless)
		{
			ShowScarecrowsLeft();
		}
	}

	/// <summary>
	/// Spawns count hopping scarecrows of the team at its "ScareCrowSpawn" points.
	/// </summary>
	public void SpawnHopperScarecrow(int count, int team)
	{
		for (int i = 0; i < count; i++)
		{
			SpawnScarecrow(hopperScarecrowPrefab, "ScarecrowHopper", team);
		}
	}

	/// <summary>
	/// Spawns count standing scarecrows of the team at its "ScareCrowSpawn" points.
	/// </summary>
	public void SpawnStationaryScarecrow(int count, int team)
	{
		for (int i = 0; i < count; i++)
		{
			SpawnScarecrow(stationaryScarecrowPrefab, "ScarecrowStationary", team);
		}
	}

	/// <summary>
	/// A tutorial scarecrow was cut down: the count left goes to the tutorial HUD, and the last
	/// one ends the tutorial.
	/// </summary>
	public void EliminateScarecrow()
	{
		scarecrowsLeft--;
		ShowScarecrowsLeft();
		if (scarecrowsLeft == 0)
		{
			StartCoroutine(FinishTutorial());
		}
	}

	/// <summary>
	/// Places one scarecrow at a random "ScareCrowSpawn" + team point, named as the players' slash
	/// tells the kinds apart and tagged "Scarecrow" + team for their combat trigger.
	/// </summary>
	void SpawnScarecrow(GameObject prefab, string scarecrowName, int team)
	{
		GameObject[] spawns = GameObject.FindGameObjectsWithTag("ScareCrowSpawn" + team);
		Transform spawn = spawns[Random.Range(0, spawns.Length)].transform;
		GameObject scarecrow = Instantiate(prefab, spawn.position, spawn.rotation) as GameObject;
		scarecrow.name = scarecrowName;
		scarecrow.tag = "Scarecrow" + team;
	}

	void ShowScarecrowsLeft()
	{
		foreach (TutorialUIController tutorial in FindObjectsOfType<TutorialUIController>())
		{
			tutorial.SetScarecrowScare(scarecrowsLeft);
		}
	}

	/// <summary>
	/// The last scarecrow is down: the finish sign, then the match end menu in its tutorial form.
	/// </summary>
	IEnumerator FinishTutorial()
	{
		allowPause = false;
		canDisconnectQuit = false;
		UI.FlashVictory(true);
		UI.DoEndGame();
		yield return new WaitForSeconds(2);
		UI.FlashVictory(false);
		EndMatch(PlayerTeamBitMask.GetTeamIndex(0) + 1, true);
	}

	/// <summary>
	/// Ends the match for the winning team (1 left, 2 right): records the stage winner of the tour,
	/// turns on the replay camera and hands colours, winner and replay to the match end menu.
	/// </summary>
	void EndMatch(int winningTeam, bool tutorial)
	{
		matchEnd = true;
		allowPause = false;
		canDisconnectQuit = false;

		if (GM.isTour)
		{
			GM.SetStageWinner(winningTeam);
		}

		GameObject replayObj = GameObject.FindGameObjectWithTag("ReplayCamera");
		if (replayObj != null)
		{
			replayObj.GetComponent<PlayReplay>().SetCamera();
		}

		ColorSwitcher colors = GM.GetComponent<ColorSwitcher>();
		match_end_cam.SetActive(true);
		MatchEndMenu menu = match_end_cam.GetComponent<MatchEndMenu>();
		menu.SetupColors(colors._PlayerBlack.color, colors._PlayerWhite.color, colors._deadMaterial.color);
		menu.SetTutorialBool(tutorial);
		menu.SetPlayerWin(winningTeam == 2, GetComponent<ReplayTracker>().RData, player_count,
			playerKills[0], playerKills[1], playerKills[2], playerKills[3]);
	}
}
