using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InControl;
using ChambaraInput;
using BelvaNo.Controller;
using BelvaNo.Configuration;

/// <summary>
/// Central game state. The copy flagged isMaster persists across scenes; any non-master copy is
/// destroyed on the next level load.
/// </summary>
public class GameManager : MonoBehaviour 
{
	#region Enums

	/// <summary>
    /// Game duration
    /// </summary>
    public enum GameMode {
		None,
		Timed,
		Endless
	};
	/// <summary>
    /// Trigger collider size
    /// </summary>
    public enum PrecisionMode {
		Normal,
		Master
	};
	/// <summary>
    /// These are the grading options that are not grading options anymore
    /// </summary>
	public enum SessionMode {
		FirstSelect,
		ToStageSelect,
		SingleSelect,
		RandomBW,
		RandomAll,
		ToInstant
	};

	#endregion

	#region Members

	[SerializeField]
	public bool isMaster = false;
	[SerializeField]
	public int matchKillNumber = 1;
	public bool useXboxIcons = false;

	private List<Stage> testTourStages;
	private string[] usernameForPlayer;
	public HashSet<string> disconnectedPlayers;
	private bool forcePauseLater = false;
	public int currTourIndex = 0;
	private bool canLoad = false;
	private SceneLoader sceneLoader = null;
	public AchievementManager achievementManager = null;
	public PlatformManager platformManager = null;
	public ControllerManager CM;
	public Settings.PauseController pauseManager;
    public string queuedLevel { get; set; }
	public GameMode practice { get; set; }
    public GameMode mode { get; set; }
	public SessionMode seshMode { get; set; }
    public PrecisionMode precision { get; set; }
	public bool isTour { get; set; }
    public bool isMenu { get; set; }
    public bool isTestBuild { get; set; }
    public bool lockCursor { get; set; }
	public List<Stage> tourStages { get; set; }
    public StagePickScript[] PersistentStageList { get; set; }
    public List<StagePickScript> RandomStageList { get; set; }
	public bool[] invertedY { get; set; }
	public List<Modifiers.Modifier> modifiers { get; private set; }
	public int lastStageIndex { get; private set; }
	public int lastColorIndex { get; private set; }
	public bool isSkipping = false;

    // Trigger dimensions
	
	private Vector3 triggerPosMaster = new Vector3(-0.0104f, 0.46939f, 1.25653f);
	private Vector3 triggerSclMaster = new Vector3(3.37201f, 2.88585f, 1.59003f);
	private Vector3 triggerPosNormal = new Vector3(-0.1165f, 0.4693f, 1.78f);
	private Vector3 triggerSclNormal = new Vector3(4.833f, 2.886f, 3.852f);

	#endregion

	#region Instance

	private static GameManager instance;
	public static GameManager Instance
	{
		get
		{
			return instance;
		}
	}

	#endregion
    
    /// <summary>
	/// Use this for initialization
    /// </summary>
	void Awake()
	{
		// Runs on every copy before the singleton check, so each instance gets its own
		// collections.
		InitializeData();
		// The first Awake wins; later copies never replace the instance.
		if(instance == null)
		{
			instance = this;
		}

		if(isMaster)
		{
			isMenu = true;
			modifiers = new List<Modifiers.Modifier>(4);
			// lockCursor was just set true by InitializeData, so the master starts with the cursor
			// hidden and locked.
			Cursor.visible = !lockCursor;
			Cursor.lockState = lockCursor ? CursorLockMode.Locked : CursorLockMode.None;
			GetComponent<InControlManager>().enabled = true;
			GetComponent<ColorSwitcher>().enabled = true;
		//Make it persist across scenes
			DontDestroyOnLoad (transform.gameObject);
			//choose controller manager
			CM = new PCControllerManager();
			CM.InitControllers();
		}
		
		// In scenes other than the entry scene, non-master copies clear their modes and enable
		// input after one second.
		if(Application.loadedLevelName != "START_GAME_HERE")
		{
			if(!isMaster)
			{
				practice = GameMode.None;
				mode = GameMode.None;
				StartCoroutine(StartEnableControls(1f));
			}
		}
		// Writes through instance, not this, so any copy fills missing managers on the singleton.
		if(instance.achievementManager == null)
		{
			instance.achievementManager = new PCAchievementManager();
		}
		if(instance.platformManager == null)
		{
			instance.platformManager = new PCManager();
		}
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update()
	{	
		instance.platformManager.Update();
		// A pause requested while no pauseManager existed is delivered on the first frame one is
		// present.
		if(forcePauseLater && isMaster && pauseManager != null)
		{
			forcePauseLater = false;
			pauseManager.forcePause();
		}
		// Polls all four pad slots each frame; skipped when CM is null, since only the master
		// creates one.
		for(int t = 0; t < 4 && CM != null; t++) {
			CM.PadIsConnected(t);
		}
	}

    /// <summary>
    /// Initializes the stageList from a pregenerated list of scenes
    /// </summary>
    /// <param name="myLevelList">Level list.</param>
    public void InitializeStageList(GameObject[] myLevelList)
    {
        // myLevelList needs PersistentStageList.Length + 2 entries, and the first two are skipped.
        // With 9 stages, indices 2 to 10 are read.
        for(int i=0;i<PersistentStageList.Length;i++) 
        {
            PersistentStageList[i] = myLevelList[i+2].GetComponent<StagePickScript>();
        }
        PopulateStageList(myLevelList);
    }

    /// <summary>
    /// Generates the stage list
    /// </summary>
    /// <param name="myLevelList">Level list.</param>
    public void PopulateStageList(GameObject[] myLevelList)
    {
        // Cleared first so repeated calls don't add duplicates.
        RandomStageList.Clear();
        //populate the candidate stage list
        for(int i=0;i<PersistentStageList.Length;i++) 
        {
            StagePickScript thisStage = PersistentStageList[i];
			//only include stages that are set to be included in random gamemodes
            if(thisStage.IncludeInRandom)
	            RandomStageList.Add(thisStage);
        }
    }

	/// <summary>
	/// Called when level was loaded.
	/// </summary>
	void OnLevelWasLoaded(int level) 
	{
		// The cursor is locked on every load, whatever lockCursor holds.
		Cursor.lockState = CursorLockMode.Locked;
		// DestroyImmediate removes scene-local duplicates within this same call, leaving only the
		// master.
		GameManager[] gameManagers = FindObjectsOfType<GameManager>();
		
		foreach(GameManager gm in gameManagers)
		{
			if(!gm.isMaster)
			{
				DestroyImmediate(gm.gameObject);
			}
		}
	}

	/// <summary>
	///  Completes the tutorial, resetting the necessary variables
	/// </summary>
	public void EndTutorial()
	{
		mode = GameMode.None;
		isTour = false;
		queuedLevel = Application.loadedLevelName;
		LoadStage();
	}

	/// <summary>
	/// Set the physical controller to be mapped to each teams
	/// Can be 0(keyboard), 1(none), 2(controller)
	/// </summary>
	/// <param name="c1">Character 1 Controller</param>
	/// <param name="c2">Character 2 Controller</param>
	/// <param name="c3">Character 3 Controller</param>
	/// <param name="c4">Character 4 Controller</param>
	public void setControllersToPlayers(int c1, int c2, int c3, int c4)
	{
		setControllersToPlayers(c1, c2, c3, c4, false, false, false, false);
	}

	public void setControllersToPlayers(int c1, int c2, int c3, int c4, bool p1Inverted, bool p2Inverted, bool p3Inverted, bool p4Inverted)
	{
		// 2 or 4 players get four slots; 1 or 3 players get two.
		int playerCount = GameSettings.PlayerCount.value;
		
		int[] input = {c1, c2, c3, c4};
		bool[] inputInvertedY = { p1Inverted, p2Inverted, p3Inverted, p4Inverted };
		if(playerCount == 2 || playerCount == 4)
		{
			controllerNumForPlayer = new int[4];
		}
		else
		{
			controllerNumForPlayer = new int[2];
		}
		// Non-None inputs are packed into consecutive slots in input order: {None, Keyboard,
		// Controller, None} gives slots 0 and 1 devices 1 and 2. With one player the array has
		// only two slots. Team bit is 0 for keyboard, 1 otherwise.
		if(playerCount == 2 || playerCount == 1)
		{
			// If it's 1v1, or a placeholder for online, position the controllers in the trio 
			//of player 1 -> player 3
			int count = 0;
			for(int t = 0; t < 4; t++) {
				if(input[t] != (int)DeviceID.None) {
					PlayerTeamBitMask.AddPlayer(count, input[t] == (int)DeviceID.Keyboard ? 0 : 1);
					// Add input to array
					controllerNumForPlayer[count] = t;
					invertedY[count] = inputInvertedY[t];
					count++;
				} 
			}
			// The score limit is capped: matchKillNumber 3 gives 3 here and 6 in 2v2; 7 gives 5
			// and 10.
			GameSettings.ScoreLimit.value = Mathf.Min(matchKillNumber, 5);
		} else if(playerCount == 4) {
			// Add in order of input
			for(int t = 0; t < 4; t++) {
				controllerNumForPlayer[t] = t;
				invertedY[t] = inputInvertedY[t];
				PlayerTeamBitMask.AddPlayer(t, input[t] == (int)DeviceID.Keyboard ? 0 : 1);
			}
			GameSettings.ScoreLimit.value = Mathf.Min(matchKillNumber*2, 10);
		}
	}

    /// <summary>
    /// Empties all four username slots and leaves disconnectedPlayers empty.
    /// </summary>
    public void setUpUsernames(){
		//
		// Initializes the username -> playerID thing
		//
    	usernameForPlayer = new string[4];

    	for(int i=0; i < 4; i++){
    		usernameForPlayer[i] = null;
    		disconnectedPlayers = new HashSet<string>();
    	}
    }

    public void setPlayerIntoGame(string username, int userID){
    	// userID must be 0 to 3.
    	usernameForPlayer[userID] = username;
    }

    public string getUsernameByID(int id){
    	return usernameForPlayer[id];
    }

    public int getPlayersControlNum(int playerNum) {
		//
		// Queries CM for which device this player ID is mapped to
		//
		return CM.GetIDByUsername(usernameForPlayer[playerNum]);
	}

	public ChambaraDevice getPlayersController(int playerNum) {
		//
		// Returns the playerNum ID device
		//
		return CM.GetXthDevice(playerNum);
	}

	public int getNumByName(string username) {
		//
		// Matches the username with an in-game ID
		//
		for(int i = 0; i < 4; i++) {
			if(usernameForPlayer[i] != null && usernameForPlayer[i].Equals(username)) {
				return i;
			}
		}
		// -1 when no slot holds the username, including a null username.
		return -1;
	}

	public void controllerDisconnect() {
		// 
		// This is the deprecated version which finds all players after someone disconnects
		//

		// Get all connected usernames
		List<string> usernames = new List<string>();
		for(int t = 0; t < 4; t++) {
			string potName = CM.GetUsernameByID(t);
			if(potName != null) {
				usernames.Add(potName);
			} 
		}
		// Cycle through and see if the missing person is in the player game, and playing
		foreach(string username in usernameForPlayer) {
			// Only users missing from the connected list whose player index is set in the team
			// bitmask count as disconnected.
			if(username != null && !usernames.Contains(username) && PlayerTeamBitMask.IsPlayerIndexSet(
				getNumByName(username))) {
				// If not connected, add
				disconnectedPlayers.Add(username);
				if(pauseManager != null) {
					pauseManager.forcePause();
				} else {
					forcePauseLater = true;
				}
			}
		}
	}

	public void controllerDisconnect(string name) {
		//
		// This is the better version which finds the specific player that disconnected, 
		// and Marks them as missing. Works for online too
		// Need to pause
		if(!disconnectedPlayers.Contains(name) && PlayerTeamBitMask.IsPlayerIndexSet(getNumByName(name))) {
			disconnectedPlayers.Add(name);
			if(pauseManager != null) {
				pauseManager.forcePause();
			} else {
				forcePauseLater = true;
			}
		}
	}

	public void controllerReconnect() {
		//
		// Looks for usernames that disconnected, matches to the controller, and readd it
		// Basically the same as connect (updates the trio mapping), but removes it from the 
		//set of disconnected players, then unpauses if that's the case
		//
		for(int t = 0; t < 4; t++) {
			// Each connected device slot t is remapped to the player with that username.
			string potName = CM.GetUsernameByID(t);
			if(potName != null) {
				int num = getNumByName(potName);
				if(num != -1) {
					controllerNumForPlayer[num] = t;
					disconnectedPlayers.Remove(potName);
					if(pauseManager != null) {
						pauseManager.UpdateForcePauseText(potName);
					}
				}
			}
		}
		// Unpause only when every disconnected player is back; without a pause manager, this
		// cancels a deferred pause.
		if(disconnectedPlayers.Count == 0) {
			if(pauseManager != null) {
				pauseManager.forceUnpause();
			} else {
				forcePauseLater = false;
			}
		}
	}

	public bool controllerInGame(int controllerNum) {
		//
		// Returns whether a certain controller ID is in game or not
		//
		foreach(string username in usernameForPlayer) {
			if(username != null && CM.GetIDByUsername(username) == controllerNum) {
				return true;
			}
		}
		return false;
	}

	public Vector3 getCombatTriggerPosition()
	{
		if (precision == PrecisionMode.Normal)
		{
			return triggerPosNormal;
		}
		else if (precision == PrecisionMode.Master)
		{
			return triggerPosMaster;
		}
		return triggerSclNormal;
	}

	public Vector3 getCombatTriggerScale()
	{
		if (precision == PrecisionMode.Normal)
		{
			return triggerSclNormal;
		}
		else if (precision == PrecisionMode.Master)
		{
			return triggerSclMaster;
		}
		return triggerSclNormal;
	}
	
	/// <summary>
	/// Method to set last stage and color index
	/// </summary>
	/// <param name="stageOffset">Stage index</param>
	/// <param name="colorIndex">Color index</param>
	public void SetLastStageAndColor(int stageOffset, int colorIndex)
	{
		lastStageIndex = stageOffset;
		lastColorIndex = colorIndex;
	}

	/// <summary>
	/// Random stage pick
	/// </summary>
	/// <returns></returns>
	public StagePickScript RandomStagePick()
	{
		if (!isAllStagesOff())
		{
            //select a stage from the collection of possible stages
            int randIndex = Random.Range(0, RandomStageList.Count);
            return RandomStageList[randIndex];
		}
		//else, pick from all stages
        int indexPicked = Random.Range(0, PersistentStageList.Length);
		return PersistentStageList[indexPicked];
	}

	/// <summary>
	/// Queries the stage persistent list to determine whether they're all "off" or not
	/// </summary>
	/// <returns>true when all stages are off</returns>
	public bool isAllStagesOff()
	{
		//it's all stages off when we have nothing.
		if(RandomStageList.Count == 0)
			return true;
		return false;
	}
	/// <summary>
	/// Set scene load state
	/// </summary>
	/// <param name="cl">bool</param>
	public void SetCanLoad(bool cl)
	{
		canLoad = cl;
	}

	/// <summary>
	/// Get scene load state
	/// </summary>
	/// <returns>bool</returns>
	public bool GetCanLoad()
	{
		return canLoad;
	}

	/// <summary>
	/// Sets the SceneLoader instance (only if the scene has a SceneLoader)
	/// </summary>
	/// <param name="sl">SceneLoader</param>
	public void SetSceneLoader(SceneLoader sl)
	{
		sceneLoader = sl;
	}

	/// <summary>
	/// Gets the SceneLoader instance (only if the scene has a SceneLoader)
	/// </summary>
	/// <returns>SceneLoader</returns>
	public SceneLoader GetSceneLoader()
	{
		return sceneLoader;
	}

	/// <summary>
	/// Loads the title
	/// </summary>
	public void LoadTitle()
	{
		isTour = false;
		isMenu = true;
		queuedLevel = "TitleScreen_Super";
		LoadStage();
	}

	/// <summary>
	/// Loads the stage
	/// </summary>
	public void LoadStage()
	{
		if(isTour)
		{
			LoadNextInTour();
		}
		else
		{
			// A direct load leaves currTourIndex at 1, so currTourIndex-1 points at tourStages[0]
			// for SetStageWinner and ColorSwitcher.
			currTourIndex = 1;
			// With a SceneLoader, the scene is handed over and canLoad is raised; Loader polls
			// GetCanLoad to start its load.
			if(sceneLoader != null)
			{
				sceneLoader.SetNextScene(queuedLevel);
				sceneLoader.ShowLoadingAnim();
				SetCanLoad(true);
				sceneLoader.AllowActivation();
			}
			else
			{
				Application.LoadLevel(queuedLevel);
			}
		}
	}

	/// <summary>
	/// Starts the tour
	/// </summary>
	public void StartTour()
	{
		// tourStages must not be empty. With isTour true, LoadStage loads tourStages[0] and
		// advances currTourIndex to 1.
		currTourIndex = 0;
		Stage nextStage = tourStages[currTourIndex];
		queuedLevel = nextStage.name;
		isMenu = false;
		LoadStage();
		// Colors are set after the load is requested; UpdateColors reads them when the level
		// finishes loading.
		GetComponent<ColorSwitcher>().SetMatchColors(nextStage.colors._dark, nextStage.colors._light, nextStage.colors._third);
	}
	/****
     * tour code turned on for 2-4 player.. However, we can't make it just 
     * able to play through the tour stuff -- when completing a tour, we need to
     * set controls back, etc. we also need to not repeat the last-selected stage 
     * for controller addition to work...
     */
	public void LoadNextInTour()
	{
		if(isTour)
		{	
			//check if the tour has been played through yet. because we never really go back
			//to the title screen after a tournament, we need to do this 
			//edit: we don't need to do this part here if we set isTour to false.
			//Introducing new changes. if we are on endgame tournament (i.e. 8mins+ or 10pts+) we need to stop after we're done
			//we should do this by the persistency, i.e. if the mode was endless then it should exit to the main menu
			//if the mode was timed then we should roll a new stage.
			if(currTourIndex >= tourStages.Count)
			{

				// A multi-stage tour ends at EndTourStage. A single stage clears the tour, drops
				// Endless mode and returns to the title.
				if(tourStages.Count > 1)
				{
					//we clearly need to do this part, as a new tournament will only have 1 stage;
					isTour = false;
					queuedLevel = "EndTourStage";
					LoadStage();
					seshMode = SessionMode.FirstSelect;
				}
				else
				{
					//timed games should just roll another stage, endless games loop for each empty stage or something
					seshMode = SessionMode.FirstSelect;
					tourStages.Clear();

					if(mode == GameMode.Endless)
					{
						mode = GameMode.None;
						practice = GameMode.None;
					}
					LoadTitle();
				}
			}
			else
			{
				// Loads the stage at currTourIndex, then advances; afterwards currTourIndex-1 is
				// the stage being played.
				Stage nextStage = tourStages[currTourIndex];

				if(sceneLoader != null)
				{
					sceneLoader.SetNextScene(nextStage.name);
					sceneLoader.ShowLoadingAnim();
					SetCanLoad(true);
					sceneLoader.AllowActivation();
				}

				if(sceneLoader == null)
				{
					isMenu = false;
					Application.LoadLevel(nextStage.name);
				}
				GetComponent<ColorSwitcher>().SetMatchColors(nextStage.colors._dark, nextStage.colors._light, nextStage.colors._third);

				currTourIndex++;
			}
		}
        else
        {
        	// Builds a one-stage random tour. Team bits are reset before setControllersToPlayers
        	// adds players again.
        	PlayerTeamBitMask.Reset();

            tourStages.Clear();
			Stage randomStage = new Stage();

			StagePickScript randomPick = RandomStagePick();
			randomStage.name = randomPick.SceneName;
			randomStage.colors = randomPick.GetRandomColorPick();
			randomStage.flipped = randomPick.flipped;
			randomStage.colorPickIndex = randomPick.GetColorIndex();
			tourStages.Add(randomStage);

			// Up to three players: two players on opposite device types, with the keyboard side
			// chosen at random.
			if(GameSettings.PlayerCount.value <= 3) {
				int teamA = Random.Range(0, 2);
				setControllersToPlayers(teamA == 0 ? (int)DeviceID.Keyboard : (int)DeviceID.Controller,
				teamA == 0 ? (int)DeviceID.Controller : (int)DeviceID.Keyboard, (int)DeviceID.None, (int)DeviceID.None);
			} else {

				// Four or more is clamped to 4. Every outcome below uses keyboard twice and
				// controller twice, e.g. teamA Keyboard, teamB Controller, teamAMember Controller
				// gives teamBMember Keyboard.
				GameSettings.PlayerCount.value = 4;
	        	int teamA = Random.Range(0,2);
	        	teamA = teamA == 0 ? (int)DeviceID.Keyboard : (int)DeviceID.Controller;
	        	int teamB = Random.Range(0,2);
	        	teamB = teamB == 0 ? (int)DeviceID.Keyboard : (int)DeviceID.Controller;
	        	int teamAMember;
	        	int teamBMember;
	        	if(teamA == teamB) {
	        		teamAMember = teamA == (int)DeviceID.Keyboard ? (int)DeviceID.Controller : (int)DeviceID.Keyboard;
	        	 	teamBMember = teamAMember;
	        	} else {
	        		teamAMember = Random.Range(0, 2);
	        		teamAMember = teamAMember == 0 ? (int)DeviceID.Keyboard : (int)DeviceID.Controller;
	        		if(teamA == teamB) {
	        			teamBMember = teamAMember;
	        		} else if(teamA == teamAMember) {
	        			teamBMember = teamB;
	        		} else {
	        			teamBMember = teamA;
	        		}
	        	}
    			// Slots 0 to 3 receive teamA, teamB, teamAMember, teamBMember in that order.
    			setControllersToPlayers(teamA, teamB, teamAMember, teamBMember);
    		}

     		// isTour is false here, so StartTour goes through LoadStage's direct path and leaves
     		// currTourIndex at 1.
     		StartTour();
        }
	}

	/// <summary>
	/// Method to assign modifiers
	/// </summary>
	/// <param name="mods">Modifier[]</param>
	public void AssignModifiers(Modifiers.Modifier[] mods)
	{
		// Contents are replaced; the same list object is kept.
		modifiers.Clear();

		for(int i = 0; i < mods.Length; i++)
		{
			modifiers.Add(mods[i]);
		}
	}

	/// <summary>
	/// Sets the stage winner.
	/// </summary>
	/// <param name="winner">Winner.</param>
	public void SetStageWinner(int winner)
	{
		// currTourIndex must be at least 1; the winner is stored on the stage just played.
		this.tourStages[currTourIndex-1].winner = winner;
	}

	/// <summary>
	/// Initializes the data.
	/// </summary>
	private void InitializeData()
	{
		// PersistentStageList is fixed at 9 entries, so InitializeStageList needs 11 level
		// objects.
		int stageCount = 9;
		tourStages = new List<Stage>(stageCount);
        PersistentStageList = new StagePickScript[stageCount];
        RandomStageList = new List<StagePickScript>();
		invertedY = new bool[4];
		modifiers = new List<Modifiers.Modifier>();
		queuedLevel = string.Empty;
		lastStageIndex = 0;
		lastColorIndex = 0;

		isTestBuild = false;
		isTour = true;
		lockCursor = true;
	}

	/// <summary>
	/// Choses a random index from an array with difference probabilities
	/// </summary>
	/// <returns>The random.</returns>
	/// <param name="probs">Probabilities.</param>
	private int ChooseRandom(float[] probs)
	{
		// Weighted pick. With probs {1, 3}, total is 4: a point below 1 returns 0, otherwise 1 is
		// subtracted and a point below 3 returns 1.
		float total = 0;

		for(int i = 0; i < probs.Length; i++)
		{
			total += probs[i];
		}

		float randomPoint = Random.value * total;

		for(int i = 0; i < probs.Length; i++)
		{
			if(randomPoint < probs[i])
			{
				return i;
			}
			else
			{
				randomPoint -= probs[i];
			}
		}
		// Random.value can reach 1, so the point can equal total; this covers that and float
		// rounding. An empty array returns -1.
		return probs.Length - 1;
	}

	private IEnumerator StartEnableControls(float delay)
	{
		// Input and color components stay disabled until the delay has passed.
		yield return new WaitForSeconds(delay);
		
		GetComponent<InControlManager>().enabled = true;
		GetComponent<ColorSwitcher>().enabled = true;
	}

/**
* Controller selection
* 0 -> Keyboard
* 1 -> None
* 2 -> Controller
*/

	private int[] controllerNumForPlayer = new int[0];
}

/// <summary>
/// One tour entry. flipped swaps player colors in ColorSwitcher, and winner is written by
/// SetStageWinner.
/// </summary>
public class Stage
{
	public string name;
	public ColorPair colors;
	public GameObject model;
	public int winner;
	public bool flipped;
	public int colorPickIndex;
}
