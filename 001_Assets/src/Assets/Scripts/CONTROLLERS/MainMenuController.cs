/*
 * Runs the whole main menu as a state machine on the camera object: Update checks menuProgress
 * once per frame and runs the block for the current state, while lastMenuProgress picks which
 * camera and door transition plays. Each state has a timer that is reset on entry and gates first
 * the animation phases and then when input is read. Start chooses the first state from
 * GameManager's session mode. From there the player builds a stage playlist in
 * GameManager.tourStages, then picks sides per controller, then sets modifiers. Once a dropping
 * curtain passes a threshold, the menu hands off to GameManager to start the tour or load a stage,
 * then parks in DEAD.
 */
using UnityEngine;
using System.Collections;
using ChambaraInput;
using Modifiers;
using BelvaNo.Configuration;

/// <summary>
/// The camera moved through transform.position and GetComponent&lt;Camera&gt;() is on this same
/// GameObject. Most scene objects are looked up by name in Start, so renaming them in the scene
/// breaks this class.
/// </summary>
public class MainMenuController : MonoBehaviour
{
	//Materials
	//Be able to update the title colors via the title card

	[SerializeField]
	public Material TitleMat1 = null;
	[SerializeField]
	public Material TitleMat2 = null;
	[SerializeField]
	public Material TitleMat3 = null;
	/// <summary>
	/// Inspector colours applied in Awake. TitleColor3 is written back into TitleMat3 whenever
	/// stage select is left, so a previewed stage colour does not stay on the title.
	/// </summary>
	[SerializeField]
	Color TitleColor1;
	[SerializeField]
	Color TitleColor2;
	[SerializeField]
	Color TitleColor3;

	//inspector init
	[SerializeField]
	private GameObject[] levelList;
	[SerializeField]
	private GameObject ModifiersUI;
    [SerializeField]
    private UINavigationController settingsNavigation;
    /// <summary>
    /// Static event raised when the tutorial tile is picked. It is nulled in OnDestroy so
    /// subscribers do not outlive this menu instance.
    /// </summary>
    public static NotificationsChambara.EventHandler onTutorialSelect;


    /// <summary>
    /// Cached in Start, not Awake, so Awake must not use GM or CM.
    /// </summary>
    private GameManager GM;
	private ControllerManager CM;
	/// <summary>
	/// The integer values matter. Left, middle and right are 0, 1 and 2, and the far-right column
	/// is 3, 4 and 5. Main-menu navigation compares these numbers, and character select passes the
	/// cast value to setControllersToPlayers, so 0 and 2 are the two sides and 1 means not playing.
	/// </summary>
	public enum BSelectPosition {left, middle, right, farRightTop, farRightMid, farRightBottom }; 
	/// <summary>
	/// Update has a block for startingMenu, main, stage, editList, character, startingGame,
	/// setModifiers, settings, instant, loadRandom and credits. DEAD has none, so once reached only
	/// the logo bob and device counting continue.
	/// </summary>
	public enum MenuState {main, stage, character, startingGame, titleCard, settings = 9, instant, startingMenu, 
		loadRandom, fromGame, editList, tutorial, credits, setModifiers, DEAD};

	private int random;

	/// <summary>
	/// Modifier widgets, one per player slot. They are created on the first visit to the modifier
	/// screen, then hidden and shown again on later visits rather than recreated.
	/// </summary>
	private GameObject p1Mods;
	private GameObject p2Mods;
	private GameObject p3Mods;
	private GameObject p4Mods;

	/// <summary>
	/// Rebuilt when every joined player is ready. It holds modifiers only for players on a side,
	/// packed from slot 0 in P1 to P4 order.
	/// </summary>
	private Modifier[] modifiers = new Modifier[4];

	private int previousMenu;
	/// <summary>
	/// The state that was active before the current one, used to choose the transition animation
	/// and input delay. Moving between stage and editList does not change it.
	/// </summary>
	private MenuState lastMenuProgress;
	/// <summary>
	/// Start overwrites this from GM.seshMode. If none of Start's branches match, it stays
	/// startingMenu, which only pins the curtain.
	/// </summary>
	private MenuState menuProgress = MenuState.startingMenu;
	/// <summary>
	/// Defaults to left, the enum's zero value, so the Play tile is highlighted on first arrival.
	/// </summary>
	private BSelectPosition mainMenuSelection;
	/// <summary>
	/// Side each controller has chosen in character select. Middle means not taking part; a slot
	/// with no device is forced back to middle every frame.
	/// </summary>
	private BSelectPosition P1CharacterSelect = BSelectPosition.middle;
	private BSelectPosition P2CharacterSelect = BSelectPosition.middle;
	private BSelectPosition P3CharacterSelect = BSelectPosition.middle;
	private BSelectPosition P4CharacterSelect = BSelectPosition.middle;
	public bool TopOption;
	/// <summary>
	/// True while the guide overlay is shown. It blocks horizontal moves on the main menu but not
	/// up and down inside the far-right column.
	/// </summary>
	private bool pauseInput;

	private bool curtainFall = true;
	/// <summary>
	/// One-shot guard so the hallway sound posts once per camera move. Character select sets it
	/// back to true after 1.25 s, and settings does so after 3 s.
	/// </summary>
	private bool playSwishOnce = true;
	/// <summary>
	/// Set by FinalCurtain one second after a character-select confirm, or at once in Endless mode.
	/// While it is true, startingGame lowers the curtain, and the lowered curtain is what starts
	/// the match.
	/// </summary>
	private bool moveCurtain;

	/// <summary>
	/// logoMenuPos is not constant: Update nudges its y every frame to make the logo bob.
	/// </summary>
	Vector3 logoStartPos = new Vector3(0, 4, 5);
	Vector3 logoMenuPos = new Vector3(0, 1.2f, 5);
	Vector3 doorMovePos = new Vector3(0, 3.5f, 11);

	/// <summary>
	/// Both closed positions are the same point at x = -9, so the two doors meet in the middle when
	/// closed.
	/// </summary>
	Vector3 slidingDoorLOpen = new Vector3(0, 0.67f, 2.42f);
	Vector3 slidingDoorROpen = new Vector3(-18f, 0.67f, 2.42f);
	Vector3 slidingDoorLClosed = new Vector3(-9f, 0.67f, 2.42f);
	Vector3 slidingDoorRClosed = new Vector3(-9f, 0.67f, 2.42f);

	/// <summary>
	/// Camera pose for the main menu. Every transition back to main eases toward these values.
	/// </summary>
	Vector3 titlePos = new Vector3 (0, 3.5f, 1.5f);
	Vector3 titleRot = new Vector3 (0, 180, 0);
	float titleFOV = 45f;

	/// <summary>
	/// Start fills the default tile poses. In the main state, the desired ones are recomputed each
	/// frame from mainMenuSelection, and the tiles are lerped toward them.
	/// </summary>
	Vector3 defaultPlayTilePosition;
	Vector3 defaultInstantTilePosition;
	Vector3 defaultSettingsTilePosition;
	Vector3 defaultTutorialTilePosition;
	Vector3 defaultCreditsTilePosition;
	Vector3 defaultQuitTilePosition;
	Vector3 desiredPlayTilePosition;
	Vector3 desiredInstantTilePosition;
	Vector3 desiredSettingsTilePosition;
	Vector3 desiredTutorialTilePosition;
	Vector3 desiredCreditsTilePosition;
	Vector3 desiredQuitTilePosition;
	Vector3 desiredPlayTileRotation;
	Vector3 desiredInstantTileRotation;
	Vector3 desiredSettingsTileRotation;
	Vector3 desiredTutorialTileRotation;
	Vector3 desiredCreditsTileRotation;
	Vector3 desiredQuitTileRotation;

	/// <summary>
	/// Camera pose for stage select.
	/// </summary>
	Vector3 chooseStagePos = new Vector3(0, 6, 13);
	Vector3 chooseStageRot = new Vector3(10, 0, 0);
	float chooseStageFOV = 40;

	/// <summary>
	/// Hallway waypoint shared with midToCharacterPos. Settings lies on the +x side (yaw 90) and
	/// character select on the -x side (yaw 270), so both trips pass through this point.
	/// </summary>
	Vector3 midToSettingsPos = new Vector3(0, 3.5f, 14.5f);
	Vector3 settingsPos = new Vector3(18.88f, 4f, 14.3f);
	Vector3 settingsRot = new Vector3(0, 90, 0);
	float settingsFOV = 55f;

	Vector3 midToCharacterPos = new Vector3(0, 3.5f, 14.5f);
	Vector3 midToCharacterRot = new Vector3(0, 270, 0);
	/// <summary>
	/// Narrow 15-degree field of view that zooms in on the player marker board.
	/// </summary>
	Vector3 chooseCharacterPos = new Vector3(-21.24980f, 3.944981f, 14.50013f);
	Vector3 chooseCharacterRot = new Vector3(2.566941f, 270, 0f);
	float chooseCharacterFOV = 15f;

	/// <summary>
	/// Targets for the markers while the modifier screen is opening. The character-select block
	/// declares locals with the same names, so these fields are written only by
	/// SetControllerLerpTarget.
	/// </summary>
	Vector3 P1MarkerTarget;
	Vector3 P2MarkerTarget;
	Vector3 P3MarkerTarget;
	Vector3 P4MarkerTarget;

	/// <summary>
	/// Marker layout in character select. x is fixed, y is one row per player (P1 at the top, 4.75,
	/// down to P4 at 2.25), and z is the column: 12.5 for left, 14.5 for middle, 16.5 for right.
	/// </summary>
	float defaultMarkerX = -42f;
	float defaultP1MarkerY = 4.75f;
	float defaultP2MarkerY = 3.92f;
	float defaultP3MarkerY = 3.08f;
	float defaultP4MarkerY = 2.25f;
	float defaultMarkerZLeft = 12.5f;
	float defaultMarkerZMiddle = 14.5f;
	float defaultMarkerZRight = 16.5f;
	/// <summary>
	/// Where the markers travel when modifiers open. z 13.2 is the left side and 15.8 the right.
	/// Mid is used when a side has a single player; Top and Bottom are used when each side has two.
	/// </summary>
	Vector3 toLeftTopScreenPos = new Vector3(-32f, 4f, 13.2f);
	Vector3 toLeftBotScreenPos = new Vector3(-32f, 2.75f, 13.2f);
	Vector3 toLeftMidScreenPos = new Vector3(-32f, 3.5f, 13.2f);
	Vector3 toRightTopScreenPos = new Vector3(-32f, 4f, 15.8f);
	Vector3 toRightBotScreenPos = new Vector3(-32f, 2.75f, 15.8f);
	Vector3 toRightMidScreenPos = new Vector3(-32f, 3.5f, 15.8f);

	/// <summary>
	/// The ready backboard slides between these two heights, which differ only in y (2.06 shown, 0
	/// hidden).
	/// </summary>
	Vector3 readyPos = new Vector3(-34.32f, 2.06f, 14.55f);
	Vector3 offReadyPos = new Vector3(-34.32f, 0.0f, 14.55f);
	Vector3 readySpriteScale = new Vector3 (0.033f, 0.041f, 0.033f);

	Vector3 randomColorPos = new Vector3 (-35.84f, 2.04f, 12.026f);
	Vector3 offRandomColorPos = new Vector3 (-35.84f, 2.04f, 7.50f);
	/// <summary>
	/// Full size of a player's inverted-controls icon; a player who has not toggled invert gets
	/// scale zero.
	/// </summary>
	Vector3 invertIconScale = new Vector3 (0.36f, 0.36f, 0.36f);
	/// <summary>
	/// Copied from settingsNavigation.canExit() at the end of each settings frame, so the exit
	/// buttons read the value from the previous frame.
	/// </summary>
	bool settingsCanExit = true;

	/// <summary>
	/// Gates all main-menu input. It becomes true after the arrival animation for the state the
	/// camera came from, and false as soon as a tile is activated.
	/// </summary>
	bool mainTitleActive = false;
	/// <summary>
	/// Per-state clocks. Code that enters stage, settings or character resets the matching timer to
	/// zero, so animation phases are measured from arrival.
	/// </summary>
	float titleTimer = 0;
	float stageSelectTimer = 0;
	float quitTimer = 0;
	float characterSelectTimer = 0;
	float settingsTimer = 0;
	float curtainTimer = 0;
	/// <summary>
	/// Set when a confirm should move straight on to character select. The Start/Options check
	/// later in the same frame consumes it and always clears it.
	/// </summary>
	bool tourReady = false;

    /// <summary>
    /// Device count from the end of the previous frame. Update compares CM.numDevices against it to
    /// spot controllers being plugged in or removed.
    /// </summary>
    [SerializeField]
    private int lastDevicesCount;
	Transform LogoFront;
	Transform LogoBack;
	Transform StageLogo;
	Transform SlidingDoorL;
	Transform SlidingDoorR;
	Transform P1Marker;
	Transform P2Marker;
	Transform P3Marker;
	Transform P4Marker;
	Transform P1Invert;
	Transform P2Invert;
	Transform P3Invert;
	Transform P4Invert;

    /// <summary>
    /// The setter is private and this class never assigns it, so it stays 0.
    /// </summary>
    public int offsetNum { get; private set; }
    /// <summary>
    /// Index into levelList of the highlighted stage. Left and right navigation keep it between 0
    /// and levelList.Length - 1.
    /// </summary>
    private int stageSelectOffset = 0;
    /// <summary>
    /// Index into GM.tourStages while editing the playlist. Horizontal moves wrap around the ends;
    /// vertical moves jump by 5 between the two rows.
    /// </summary>
    private int tourStageSelectOffset = 0;

    private int fromGameColorPick = 0;
    private bool isRandomColor = false;
    /// <summary>
    /// Makes the return-from-game snap of the camera and curtain happen on one frame only.
    /// </summary>
    private bool hasLoadedToStage = false;
    /// <summary>
    /// Per-player invert toggles, flipped by Action4 in character select and passed to
    /// GM.setControllersToPlayers when the match starts.
    /// </summary>
    private bool p1Inverted;
    private bool p2Inverted;
    private bool p3Inverted;
    private bool p4Inverted;

    /// <summary>
    /// False while the markers are still travelling; true once the modifier widgets have been
    /// placed and the markers hidden.
    /// </summary>
    private bool modsUIActive;
    Transform Curtain;
	Transform ButtonPlay;
	Transform ButtonInstant;
	Transform ButtonSettings;
	Transform StageManager;
	Transform ReadyBackboard;
	Transform ReadySprite;
	Transform ButtonTutorial;
	Transform ButtonCredits;
	Transform ButtonQuit;
	Transform TourList;
	Transform SelectStages;
	Transform SelectText;
	Transform EditList;
	Transform AddStage;
	Transform RemoveStage;
	Transform RemoveLastStage;
	Transform InvertUI;
	Transform ReadyUI;
	Transform ColorInstruct;


	public GameObject TutorialPICK;


    Transform p1PrevLocation;
    Transform p2PrevLocation;
    Transform p3PrevLocation;
    Transform p4PrevLocation;


    /// <summary>
    /// Public, but Start overwrites it with the scene object named "Guide" and hides it. It is
    /// shown as an overlay when the chosen action does not fit the current device count.
    /// </summary>
    public GameObject swoopDown;
    private Settings.SettingsController settings;

    /// <summary>
    /// Music section flags. At each transition this class sets exactly one of A, B and C to true: A
    /// on a fresh start, B on stage, settings and back moves, C on entering modifiers. OnDisable
    /// raises the static 2nd-time flag and StopAll.
    /// </summary>
    public static bool menuMusic2ndTime = false;
    public bool menuMusicSectionA = true;
    public bool menuMusicSectionB = true;
    public bool menuMusicSectionC = true;
    public bool menuMusicStopAll = false;

    /// <summary>
    /// Stays -1 until a character-select confirm sets it to 1, 2 or 4. Modifier readiness is
    /// counted against it, and it becomes GameSettings.PlayerCount.
    /// </summary>
    private int matchPlayerNum = -1;

    /// <summary>
    /// Singleton reference set in Awake; if two instances wake, the last one wins.
    /// </summary>
    private static MainMenuController instance;
    public static MainMenuController Instance { get { return instance; } }

    /// <summary>
    /// Sets the singleton and applies the inspector colours to the shared title materials before
    /// any Start runs, so other scripts' Start can already read both.
    /// </summary>
    private void Awake()
    {
        instance = this;

        //Set Material Properties
        TitleMat1.color = TitleColor1;
        TitleMat2.color = TitleColor2;
        TitleMat3.color = TitleColor3;

        PlayerTeamBitMask.Reset();
    }

    /// <summary>
    /// Needs GameManager.Instance and its CM to exist by now. Scene lookups by name follow, so the
    /// named objects must be present and active when this runs.
    /// </summary>
    void Start()
	{
		GM = GameManager.Instance;
		CM = GM.CM;
		Time.timeScale = 1;	// a Skip into the title stopped time (PauseController)

        // Adds offsetNum, which stays 0, so the first StageLogo text comes from levelList[0].
        stageSelectOffset += offsetNum;
		GM.InitializeStageList (levelList);

		//Initial Positions

		ButtonPlay = transform.FindChild ("ButtonPlay");
		ButtonInstant = transform.FindChild ("ButtonInstant");
		ButtonSettings = transform.FindChild ("ButtonSettings");

		StageLogo = GameObject.Find("StageLogo").transform;
		SlidingDoorL = GameObject.Find ("SlidingDoorL").transform;
		SlidingDoorR = GameObject.Find ("SlidingDoorR").transform;

		// Must come before the Inverted lookups below, because it is what assigns P1Marker to
		// P4Marker.
		UpdatePlayerMarkers ();

		P1Invert = P1Marker.transform.Find ("Inverted");
		P2Invert = P2Marker.transform.Find ("Inverted");
		P3Invert = P3Marker.transform.Find ("Inverted");
		P4Invert = P4Marker.transform.Find ("Inverted");

		Curtain = transform.FindChild ("Curtain");
		ButtonTutorial = transform.FindChild ("ButtonTutorial");
		ButtonCredits = transform.FindChild ("ButtonCredits");
		ButtonQuit = transform.FindChild ("ButtonQuit");
		LogoFront = transform.FindChild ("LogoFront");
		StageManager = GameObject.Find ("StageManager").transform;
		ReadyBackboard = GameObject.Find ("ReadyBackboard").transform;
		ReadySprite = ReadyBackboard.Find ("ReadySetGo");
		swoopDown = GameObject.Find ("Guide");
		TourList = GameObject.Find ("TourList").transform;
		SelectStages = GameObject.Find ("SelectStages").transform;
		SelectText = GameObject.Find ("SelectStageText").transform;
		// GameObject.Find only returns active objects, so these UI pieces are looked up first and
		// hidden afterwards; hiding them first would make the lookup return null.
		SelectText.gameObject.SetActive (false);
		EditList = GameObject.Find ("EditPlaylist").transform;
		AddStage = GameObject.Find ("ToAdd").transform;
		RemoveStage = GameObject.Find ("ToRemove").transform;
		RemoveStage.gameObject.SetActive (false);
		RemoveLastStage = GameObject.Find ("RemoveLast").transform;
		ColorInstruct = GameObject.Find ("ForColors").transform;
		InvertUI = GameObject.Find ("InvertUI").transform;
		ReadyUI = GameObject.Find ("ReadyUI").transform;
		ReadyUI.gameObject.SetActive (false);

        settingsNavigation.Deactivate();

        // Assumes levelList is non-empty and that its entries have a TextMesh child.
        StageLogo.GetComponent<TextMesh>().text = levelList[stageSelectOffset].GetComponentInChildren<TextMesh>().text;
		//static Positions and Rotations
		defaultPlayTilePosition = new Vector3 (-1, -1.25f, 5);
		defaultInstantTilePosition = new Vector3 (0, -1.25f, 5);
		defaultSettingsTilePosition = new Vector3 (1, -1.25f, 5);
		defaultTutorialTilePosition = new Vector3 (2f, -0.95f, 5);
		defaultCreditsTilePosition = new Vector3 (2f, -1.35f, 5);
		defaultQuitTilePosition = new Vector3 (2f, -1.75f, 5);
		desiredPlayTileRotation = Vector3.zero;
		desiredInstantTileRotation = Vector3.zero;
		desiredSettingsTileRotation = Vector3.zero;
		desiredInstantTileRotation = Vector3.zero;
		desiredCreditsTileRotation = Vector3.zero;
		desiredQuitTileRotation = Vector3.zero;

		// Snaps the camera to the title pose so the first frame shows the logo.
		transform.position = titlePos;
		transform.rotation = Quaternion.Euler (titleRot);

		TopOption = true;

		// Tour is the default. Instant play, random loads and credits set it back to false before
		// loading.
		GM.isTour = true;

		TutorialPICK.SetActive (false);

		GM.mode = GameManager.GameMode.None;
		GM.practice = GameManager.GameMode.None;

		ReColor ();

		// Lays stages out 1.5 units apart along -x. StageManager later moves to x =
		// -stageSelectOffset * 1.5 with the same spacing.
		for (int i = 0; i < levelList.Length; i++)
		{
			levelList [i].transform.localPosition = new Vector3 ((-i) * 1.5f, 0, 0);
        }

		// Default curtain pose, raised above the view; the returning branches below override the
		// position to cover the view instead.
		Curtain.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
		Curtain.localPosition = new Vector3 (0, 4.1f, 4);
		// Picks the entry state from how the scene was reached. A fresh start plays the logo
		// intro: main is entered with lastMenuProgress startingMenu, and input opens after 0.5 s.
		if (GM.seshMode == GameManager.SessionMode.FirstSelect) //normal start
		{
			menuMusicSectionA = true;
            menuMusicSectionB = false;
            menuMusicSectionC = false;
            lastMenuProgress = MenuState.startingMenu;
			menuProgress = MenuState.main;
		} 
		else if (GM.seshMode == GameManager.SessionMode.ToStageSelect)  //from story LEVEL END SCREEN
		{
			// Return from a finished game lands straight in stage select; the fromGame branch in
			// Update then snaps the camera and curtain on its first frame.
			lastMenuProgress = MenuState.fromGame;
			menuProgress = MenuState.stage;
            menuMusicSectionB = true;
            menuMusicSectionA = false;
            menuMusicSectionC = false;
        }
        else if (GM.seshMode == GameManager.SessionMode.RandomAll || GM.seshMode == GameManager.SessionMode.RandomBW || 
            GM.seshMode == GameManager.SessionMode.SingleSelect) //return from random start
        {
            // Random or single-select replays go to loadRandom, which loads a stage on the next
            // Update. The curtain is placed at y 0 so the menu stays covered meanwhile.
            lastMenuProgress = menuProgress;
            menuProgress = MenuState.loadRandom;

            Curtain.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            Curtain.localPosition = new Vector3(0f, 0f, 2f);
		}
        else if (GM.seshMode == GameManager.SessionMode.ToInstant)
        {
            // Instant replay enters startingGame with lastMenuProgress main, which is the
            // combination that makes Update pick a random stage and teams by itself.
            GM.isTour = false;
            lastMenuProgress = MenuState.main;
            menuProgress = MenuState.startingGame;

            Curtain.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            Curtain.localPosition = new Vector3(0f, 0f, 2f);
        }

		AudioManager.PostEvent("Play_ui_mm_ambience_outside",this.gameObject);

		swoopDown.SetActive(false);

		// Refreshes CM's device list so that the first Update reads a current numDevices.
		CM.CheckForAttachedControllers ();
	}

	/// <summary>
	/// Looks the four markers up by name again on every call and writes CM's usernames for slots 0
	/// to 3 into their name text. Character select calls it every frame, so name changes show
	/// immediately.
	/// </summary>
	void UpdatePlayerMarkers()
	{
		P1Marker = GameObject.Find ("P1Marker").transform;
		P1Marker.Find ("NameText").GetComponent<TextMesh> ().text = CM.GetXthUsername(0);

		P2Marker = GameObject.Find ("P2Marker").transform;
		P2Marker.Find ("NameText").GetComponent<TextMesh> ().text = CM.GetXthUsername(1);

		P3Marker = GameObject.Find ("P3Marker").transform;
		P3Marker.Find ("NameText").GetComponent<TextMesh> ().text = CM.GetXthUsername(2);

		P4Marker = GameObject.Find ("P4Marker").transform;
		P4Marker.Find ("NameText").GetComponent<TextMesh> ().text = CM.GetXthUsername(3);
	}


	// Update is called once per frame
	void Update()
	{
		// Every frame, before any state logic runs, the logo target bobs: adding sin(t)·dt·0.0625
		// integrates to 0.0625·(1 − cos t), so y swings within 0.125 above its starting value,
		// with a period of about 6.3 s.
		logoMenuPos += new Vector3 (0,Mathf.Sin (Time.time), 0) * Time.deltaTime * 0.0625f;

		// Controller hot-plug check: a change in count only needs handling in character select,
		// where each marker shows the model for its device.
		int currentDevicesCount = CM.numDevices;

		if (currentDevicesCount != lastDevicesCount)
        {
            lastDevicesCount = currentDevicesCount;

			if (menuProgress == MenuState.character)
			{
				CheckSetControllerImage ();
			}
        }

		// Holds the curtain in place until Start's chosen state takes over.
		if (menuProgress == MenuState.startingMenu)
		{
			Curtain.localPosition = new Vector3 (0, 4.1f, 4);
		}

		// Main menu. The arrival animation is chosen by lastMenuProgress, then tile highlight,
		// navigation and activation run once mainTitleActive is set.
		if (menuProgress == MenuState.main)
		{
			titleTimer += Time.deltaTime;

			// Fresh start: for the first 0.5 s the logo and FOV are held at the intro pose, then
			// input opens.
			if (lastMenuProgress == MenuState.startingMenu)
			{
				if (titleTimer > 0.5f)
					mainTitleActive = true;
				else
				{
					LogoFront.localPosition = logoStartPos;
					GetComponent<Camera>().fieldOfView = titleFOV;
				}
			}

			// Back from stage select, in overlapping phases on titleTimer. Up to 1.15 s the camera
			// pulls to the doors; after 0.75 s the doors slide open; after 1.15 s the camera heads
			// to the title; after 1.3 s input opens.
			if (lastMenuProgress == MenuState.stage)
			{
				if (titleTimer <= 1.15f)
				{
					Curtain.localPosition = new Vector3 (0, 4.132f, 4);
					Curtain.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
					LogoFront.localPosition = logoStartPos;

					transform.position = Vector3.Lerp (transform.position, doorMovePos, Time.deltaTime * 4);
					transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (titleRot), Time.deltaTime * 4);
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, titleFOV, Time.deltaTime * 4);
				} 
				if (titleTimer > 0.75f)
				{
					SlidingDoorL.position = Vector3.Lerp (SlidingDoorL.position, slidingDoorLOpen, Time.deltaTime * 5);
					SlidingDoorR.position = Vector3.Lerp (SlidingDoorR.position, slidingDoorROpen, Time.deltaTime * 5);
				} 
				if (titleTimer > 1.15f)
				{
					transform.position = Vector3.Lerp (transform.position, titlePos, Time.deltaTime * 8);
					transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (titleRot), Time.deltaTime * 4);
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, titleFOV, Time.deltaTime * 4);
				} 
				if (titleTimer > 1.3f)
				{
					mainTitleActive = true;
				}
			}

			// Back from settings: up to 1 s down the hallway, after 1 s turn toward the title,
			// after 1.7 s move in with the doors opening, after 2 s input opens.
			if (lastMenuProgress == MenuState.settings)
			{
				if (titleTimer <= 1f)
				{
					transform.position = Vector3.Lerp (transform.position, midToSettingsPos, Time.deltaTime * 4);
				} 
				if (titleTimer > 1f)
				{
					transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (titleRot), Time.deltaTime * 4);
				}
				if (titleTimer > 1.7f)
				{
					transform.position = Vector3.Lerp (transform.position, titlePos, Time.deltaTime * 8);
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, titleFOV, Time.deltaTime * 8);
					SlidingDoorL.position = Vector3.Lerp (SlidingDoorL.position, slidingDoorLOpen, Time.deltaTime * 8);
					SlidingDoorR.position = Vector3.Lerp (SlidingDoorR.position, slidingDoorROpen, Time.deltaTime * 8);
				}
				if (titleTimer > 2)
				{
					mainTitleActive = true;
				}
			}

			//set positions for tiles
			if (mainMenuSelection == BSelectPosition.left)
			{
				
				// Six cases, one per selection. The selected tile is raised 0.5 (or, in the
				// right-hand column, nudged +0.2 x and -0.1 z) and turned 180 degrees to show its
				// back; every other tile returns to its default pose.
				desiredPlayTilePosition = defaultPlayTilePosition + new Vector3 (0, 0.5f, 0);
				desiredInstantTilePosition = defaultInstantTilePosition;
				desiredSettingsTilePosition = defaultSettingsTilePosition;
				desiredTutorialTilePosition = defaultTutorialTilePosition;
				desiredCreditsTilePosition = defaultCreditsTilePosition;
				desiredQuitTilePosition = defaultQuitTilePosition;
				desiredPlayTileRotation = new Vector3 (0, 180, 0);
				desiredInstantTileRotation = Vector3.zero;
				desiredSettingsTileRotation = Vector3.zero;
				desiredTutorialTileRotation = Vector3.zero;
				desiredCreditsTileRotation = Vector3.zero;
				desiredQuitTilePosition = defaultQuitTilePosition;
				desiredQuitTileRotation = Vector3.zero;
			}

			if (mainMenuSelection == BSelectPosition.middle)
			{
				desiredPlayTilePosition = defaultPlayTilePosition;
				desiredInstantTilePosition = defaultInstantTilePosition + new Vector3 (0, 0.5f, 0);
				desiredSettingsTilePosition = defaultSettingsTilePosition;
				desiredTutorialTilePosition = defaultTutorialTilePosition;
				desiredCreditsTilePosition = defaultCreditsTilePosition;
				desiredQuitTilePosition = defaultQuitTilePosition;
				desiredPlayTileRotation = Vector3.zero;
				desiredInstantTileRotation = new Vector3 (0, 180, 0);
				desiredSettingsTileRotation = Vector3.zero;
				desiredTutorialTileRotation = Vector3.zero;
				desiredCreditsTileRotation = Vector3.zero;
				desiredQuitTilePosition = defaultQuitTilePosition;
				desiredQuitTileRotation = Vector3.zero;
			}
			if (mainMenuSelection == BSelectPosition.right)
			{
				desiredPlayTilePosition = defaultPlayTilePosition;
				desiredInstantTilePosition = defaultInstantTilePosition;
				desiredSettingsTilePosition = defaultSettingsTilePosition + new Vector3(0,0.5f,0);
				desiredTutorialTilePosition = defaultTutorialTilePosition;
				desiredCreditsTilePosition = defaultCreditsTilePosition;
				desiredQuitTilePosition = defaultQuitTilePosition;
				desiredPlayTileRotation = Vector3.zero;
				desiredInstantTileRotation = Vector3.zero;
				desiredSettingsTileRotation = new Vector3 (0, 180, 0);
				desiredTutorialTileRotation = Vector3.zero;
				desiredCreditsTileRotation = Vector3.zero;
				desiredQuitTilePosition = defaultQuitTilePosition;
				desiredQuitTileRotation = Vector3.zero;
			}
			if (mainMenuSelection == BSelectPosition.farRightTop)
			{
				desiredPlayTilePosition = defaultPlayTilePosition;
				desiredInstantTilePosition = defaultInstantTilePosition;
				desiredSettingsTilePosition = defaultSettingsTilePosition;
				desiredPlayTileRotation = Vector3.zero;
				desiredInstantTileRotation = Vector3.zero;
				desiredSettingsTileRotation = Vector3.zero;
				desiredTutorialTilePosition = defaultTutorialTilePosition + new Vector3 (0.2f,0,-0.1f);
				desiredCreditsTilePosition = defaultCreditsTilePosition;
				desiredTutorialTileRotation = new Vector3 (0, 180, 0);
				desiredCreditsTileRotation = Vector3.zero;
				desiredQuitTilePosition = defaultQuitTilePosition;
				desiredQuitTileRotation = Vector3.zero;
			}
			if (mainMenuSelection == BSelectPosition.farRightMid)
			{
				desiredPlayTilePosition = defaultPlayTilePosition;
				desiredInstantTilePosition = defaultInstantTilePosition;
				desiredSettingsTilePosition = defaultSettingsTilePosition;
				desiredPlayTileRotation = Vector3.zero;
				desiredInstantTileRotation = Vector3.zero;
				desiredSettingsTileRotation = Vector3.zero;
				desiredTutorialTilePosition = defaultTutorialTilePosition;
				desiredCreditsTilePosition = defaultCreditsTilePosition + new Vector3(0.2f,0,-0.1f);
				desiredTutorialTileRotation = Vector3.zero;
				desiredCreditsTileRotation = new Vector3 (0, 180, 0);
				desiredQuitTilePosition = defaultQuitTilePosition;
				desiredQuitTileRotation = Vector3.zero;
			}
			if (mainMenuSelection == BSelectPosition.farRightBottom)
			{
				desiredPlayTilePosition = defaultPlayTilePosition;
				desiredInstantTilePosition = defaultInstantTilePosition;
				desiredSettingsTilePosition = defaultSettingsTilePosition;
				desiredPlayTileRotation = Vector3.zero;
				desiredInstantTileRotation = Vector3.zero;
				desiredSettingsTileRotation = Vector3.zero;
				desiredTutorialTilePosition = defaultTutorialTilePosition;
				desiredCreditsTilePosition = defaultCreditsTilePosition;
				desiredQuitTilePosition = defaultQuitTilePosition + new Vector3(0.2f,0,-0.1f);
				desiredTutorialTileRotation = Vector3.zero;
				desiredCreditsTileRotation = Vector3.zero;
				desiredQuitTileRotation = new Vector3 (0, 180, 0);
			}

			// The branches below only write mainMenuSelection; the tile lerps that follow turn the
			// new selection into motion.
			if (mainTitleActive)
			{
				//MOVE AROUND THE UI

				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.HorizontalLeftNoVert))
				{
					// Left does nothing from left (0). From any far-right value (3 to 5) it jumps
					// to right (2); otherwise it steps down one, e.g. middle (1) to left (0).
					if ((int)mainMenuSelection < 1 || pauseInput)
					{	
						//do nothing
					}
					else
					{
						if ((int)mainMenuSelection > 2)
						{
							mainMenuSelection = BSelectPosition.right;
						}
						else
						{
							mainMenuSelection--;
						}
						AudioManager.PostEvent ("Play_ui_mm_outside_scroll", gameObject);
						TopOption = true;
					}
				}

				// Pushing right while on the right tile enters the column: held up picks the top
				// entry, held down the bottom, and otherwise the middle one.
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.HorizontalRight) && mainMenuSelection == BSelectPosition.right && !pauseInput)
				{
					if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.VerticalUp) && mainMenuSelection == BSelectPosition.right)
					{
						mainMenuSelection = BSelectPosition.farRightTop;
					}
					else if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.VerticalDown) && mainMenuSelection == BSelectPosition.right)
					{
						mainMenuSelection = BSelectPosition.farRightBottom;
					}
					else
					{
						mainMenuSelection = BSelectPosition.farRightMid;
					}
					AudioManager.PostEvent ("Play_ui_mm_outside_scroll", gameObject);
				}

				// Steps right from left or middle only (0 to 1, 1 to 2). The column entry above
				// already raised the value past 1, so it is not pushed further in the same frame.
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.HorizontalRightNoVert))
				{
					if ((int)mainMenuSelection > 1 || pauseInput)
					{
						//do nothing
					}
					else
					{
						mainMenuSelection++;
						AudioManager.PostEvent ("Play_ui_mm_outside_scroll", gameObject);
					}
				}

            //MOVEMENT THROUGH RIGHT-SIDE MENU
            if ((int)mainMenuSelection > 2) //in the farRight modes
			{
                
				// Inside the column, up moves 4 to 3 or 5 to 4, and down moves 3 to 4 or 4 to 5,
				// so the value stays within 3 to 5.
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.VerticalUp) && (int)mainMenuSelection >= 4)
				{
					mainMenuSelection--;
					AudioManager.PostEvent ("Play_ui_mm_outside_scroll", gameObject);
				}
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.VerticalDown) && (int)mainMenuSelection <= 4)
				{
					mainMenuSelection++;
					AudioManager.PostEvent ("Play_ui_mm_outside_scroll", gameObject);
				}
			}

			// Tiles ease toward the desired poses at rate dt·10, which smooths the highlight
			// changes above. These lerps run only while input is open.
			ButtonPlay.localPosition = Vector3.Lerp (ButtonPlay.localPosition, 
					desiredPlayTilePosition, Time.deltaTime * 10);
			ButtonInstant.localPosition = Vector3.Lerp (ButtonInstant.localPosition, 
				desiredInstantTilePosition, Time.deltaTime * 10);
			ButtonSettings.localPosition = Vector3.Lerp (ButtonSettings.localPosition, 
				desiredSettingsTilePosition, Time.deltaTime * 10);
			ButtonPlay.localEulerAngles = Vector3.Lerp (ButtonPlay.localEulerAngles, 
				desiredPlayTileRotation, Time.deltaTime * 10);
			ButtonInstant.localEulerAngles = Vector3.Lerp (ButtonInstant.localEulerAngles, 
				desiredInstantTileRotation, Time.deltaTime * 10);
			ButtonSettings.localEulerAngles = Vector3.Lerp (ButtonSettings.localEulerAngles, 
				desiredSettingsTileRotation, Time.deltaTime * 10);
			ButtonTutorial.localPosition = Vector3.Lerp (ButtonTutorial.localPosition, 
					desiredTutorialTilePosition, Time.deltaTime * 10);
			ButtonCredits.localPosition = Vector3.Lerp (ButtonCredits.localPosition, 
					desiredCreditsTilePosition, Time.deltaTime * 10);
			ButtonQuit.localPosition = Vector3.Lerp (ButtonQuit.localPosition, 
					desiredQuitTilePosition, Time.deltaTime * 10);
			ButtonTutorial.localEulerAngles = Vector3.Lerp (ButtonTutorial.localEulerAngles, 
					desiredTutorialTileRotation, Time.deltaTime * 10);
			ButtonCredits.localEulerAngles = Vector3.Lerp (ButtonCredits.localEulerAngles, 
					desiredCreditsTileRotation, Time.deltaTime * 10);
			ButtonQuit.localEulerAngles = Vector3.Lerp (ButtonQuit.localEulerAngles, 
					desiredQuitTileRotation, Time.deltaTime * 10);

            // Hides the guide on its own once 2 or 4+ devices are present; 1 or 3 devices keep it
            // until it is dismissed.
            if (lastDevicesCount >= 2 && swoopDown.activeSelf && lastDevicesCount != 3)
            {
                swoopDown.SetActive(false);
                pauseInput = false;
            }
            //PRESS PLAY
            if (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Action1) || 
                CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Start) || 
                  CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Options))
            {
                // Instant play is refused with 1 or 3 devices, because the startingGame auto-setup
                // builds teams only for 2 or 4. Confirming toggles the guide instead, and input
                // stays paused while it is shown.
                if ((lastDevicesCount == 1 || lastDevicesCount == 3) && mainMenuSelection == BSelectPosition.middle)
                {
                    if (swoopDown.activeSelf)
                    {
                        swoopDown.SetActive(false);
                        pauseInput = false;
                    }
                    else
                    {
                        // playSfxUnavailable is started by name, so it waits one short delay
                        // before posting its sounds.
                        swoopDown.SetActive(true);
                        StartCoroutine("playSfxUnavailable");
                        pauseInput = true;
                    }
                }
                else
                {
                    // A confirmed choice switches the music to section B and records main as the
                    // state being left, so the next state plays its from-main transition.
                    StartCoroutine("playSfx");

                    menuMusicSectionB = true;
                    menuMusicSectionA = false;
                    menuMusicSectionC = false;

                    lastMenuProgress = menuProgress;
				    if (mainMenuSelection == BSelectPosition.left) 
				    {
					    menuProgress = MenuState.stage;
					    stageSelectTimer = 0;
				    }
				    if (mainMenuSelection == BSelectPosition.right) 
				    {
					    menuProgress = MenuState.settings;
					    settingsTimer = 0;
				    }
				
				    if (mainMenuSelection == BSelectPosition.middle) 
				    {
					    menuProgress = MenuState.instant;
				    }
				    // Tutorial reuses stage select in Endless mode, with the playlist editing
				    // prompts hidden; a single pick there is enough to move on to character
				    // select.
				    if (mainMenuSelection == BSelectPosition.farRightTop) 
				    {
					    GM.mode = GameManager.GameMode.Endless;
					    GM.practice = GameManager.GameMode.Endless;
                        NotificationsChambara.Notifier.SendEventNotification(onTutorialSelect);
                        TutorialPICK.SetActive (true);
					    EditList.gameObject.SetActive (false);
					    SelectStages.gameObject.SetActive (false);
					    SelectText.gameObject.SetActive (false);
					    RemoveLastStage.gameObject.SetActive (false);
					    menuProgress = MenuState.stage;
					    stageSelectTimer = 0;
				    }
				    if (mainMenuSelection == BSelectPosition.farRightMid) 
				    {
					    Curtain.localPosition = Vector3.Lerp (Curtain.localPosition, new Vector3 (0, 0, 4), Time.deltaTime * 1f);
					    menuProgress = MenuState.credits;
				    }
				    // Application.Quit ends a built player; in the editor the menu simply carries
				    // on.
				    if (mainMenuSelection == BSelectPosition.farRightBottom) 
				    {
					    Curtain.localPosition = Vector3.Lerp (Curtain.localPosition, new Vector3 (0, 0, 4), Time.deltaTime * 1f);
                        //QUIT
                        Application.Quit ();
				    }
				    // The doors are snapped open before the next state's transition closes them
				    // again, and clearing mainTitleActive stops main-menu input until the next
				    // return.
				    SlidingDoorL.position = slidingDoorLOpen;
				    SlidingDoorR.position = slidingDoorROpen;
				    mainTitleActive = false;
                }
			}

			// Continuous easing back to the title pose and FOV, plus the logo following its
			// bobbing target.
			transform.position = Vector3.Lerp (transform.position, titlePos, Time.deltaTime * 4);
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (titleRot), Time.deltaTime * 4);
			GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, titleFOV, Time.deltaTime * 4);
			LogoFront.localPosition = Vector3.Lerp (LogoFront.localPosition, logoMenuPos, Time.deltaTime * 10);
			}

			// Parks the stage name above and behind the title scene while the main menu is
			// showing.
			StageLogo.position = new Vector3( 0, 6.6f, 22);
		}

		// Stage select: shows the highlighted stage's name, plays the transition for the state it
		// came from, then after a delay reads navigation, colour choice and playlist actions.
		if (menuProgress == MenuState.stage)
		{
			StageLogo.GetComponent<TextMesh>().text = levelList[stageSelectOffset].GetComponentInChildren<TextMesh>().text;
			StageLogo.position = new Vector3(0, 6.171f, 16.404f);
			StageLogo.localScale = new Vector3(0.02f, 0.02f, 0.02f);

			//Stage Select timer starts @zero
			stageSelectTimer += Time.deltaTime;

			//Main to Stage select
			if (lastMenuProgress == MenuState.main)
			{
				// Arriving from main: for the first second the camera dollies to the doors, and
				// the highlight is held at index 1 so stage select always opens on that entry.
				if (stageSelectTimer <= 1)
				{
					transform.position = Vector3.Lerp (transform.position, new Vector3 (0, 3.5f, 11), Time.deltaTime * 8);
					stageSelectOffset = 1;
				}
				// Doors close after 0.75 s, and after 1.5 s the camera swings to the stage-select
				// pose; input waits until 2.25 s.
				if (stageSelectTimer > 0.75f)
				{
					SlidingDoorL.position = Vector3.Lerp (SlidingDoorL.position, slidingDoorLClosed, Time.deltaTime * 10);
					SlidingDoorR.position = Vector3.Lerp (SlidingDoorR.position, slidingDoorRClosed, Time.deltaTime * 10);
				} 

				if (stageSelectTimer > 1.5f)
				{
					transform.position = Vector3.Lerp (transform.position, chooseStagePos, Time.deltaTime * 4);
					transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler(chooseStageRot), Time.deltaTime * 4);
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, chooseStageFOV, Time.deltaTime * 4);
				} 

				// Tiles leave the screen. In normal mode Play flies up and spins; in Endless (the
				// tutorial path) Tutorial flies up instead and Play drops.
				if (GM.mode != GameManager.GameMode.Endless)
				{
					ButtonPlay.localPosition = Vector3.Lerp (ButtonPlay.localPosition, defaultPlayTilePosition + new Vector3 (0, 9, 0), Time.deltaTime * 1.5f);
					ButtonPlay.Rotate (new Vector3 (0, Time.deltaTime * 1500, 0));

					ButtonTutorial.localPosition = Vector3.Lerp (ButtonTutorial.localPosition, defaultTutorialTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				} 
				else
				{
					ButtonPlay.localPosition = Vector3.Lerp (ButtonPlay.localPosition, defaultPlayTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
					ButtonTutorial.Rotate (new Vector3 (0, Time.deltaTime * 1500, 0));

					ButtonTutorial.localPosition = Vector3.Lerp (ButtonTutorial.localPosition, defaultTutorialTilePosition + new Vector3 (0, 12, 0), Time.deltaTime * 1.5f);
				}

				ButtonInstant.localPosition = Vector3.Lerp (ButtonInstant.localPosition, defaultInstantTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				ButtonSettings.localPosition = Vector3.Lerp (ButtonSettings.localPosition, defaultSettingsTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				ButtonTutorial.localPosition = Vector3.Lerp (ButtonTutorial.localPosition, defaultTutorialTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				ButtonCredits.localPosition = Vector3.Lerp (ButtonCredits.localPosition, defaultCreditsTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				ButtonQuit.localPosition = Vector3.Lerp (ButtonQuit.localPosition, defaultQuitTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);

				LogoFront.localPosition = Vector3.Lerp (LogoFront.localPosition, new Vector3 (0, 3, 5), Time.deltaTime * 10);
			}

			// Back from character select: the ready board drops and the camera returns along the
			// hallway for 0.75 s, then turns to the stage-select pose.
			if (lastMenuProgress == MenuState.character)
			{
				if (stageSelectTimer < 0.75f)
				{
					ReadyBackboard.localPosition = Vector3.Lerp (ReadyBackboard.localPosition, offReadyPos, 8f * Time.deltaTime);
					transform.position = Vector3.Lerp (transform.position, midToCharacterPos, Time.deltaTime * 4);
					transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (midToCharacterRot), Time.deltaTime * 4);
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, chooseStageFOV, Time.deltaTime * 4);
				} 

				if (stageSelectTimer > 0.75f)
				{
					transform.position = Vector3.Lerp (transform.position, chooseStagePos, Time.deltaTime * 4);
					transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (chooseStageRot), Time.deltaTime * 4);
				} 
			} 

			// Back from settings: back down the hallway for 0.75 s, then to the stage-select pose.
			if (lastMenuProgress == MenuState.settings)
			{
				if (stageSelectTimer <= 0.75f)
				{
					transform.position = Vector3.Lerp (transform.position, midToSettingsPos, Time.deltaTime * 4);
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, chooseStageFOV, Time.deltaTime * 4);
				} 

				if (stageSelectTimer > 0.75f)
				{
					transform.position = Vector3.Lerp (transform.position, chooseStagePos, Time.deltaTime * 4);
					transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler(chooseStageRot), Time.deltaTime * 4);
				}
			}

			// Back from a game: the last stage and colour index come from GameManager.
			if (lastMenuProgress == MenuState.fromGame)
			{
				if (!hasLoadedToStage)
				{
                    stageSelectOffset = GM.lastStageIndex;
                    fromGameColorPick = GM.lastColorIndex;
                    // Index 0 is excluded here, so returning from it leaves the title colours as
                    // they were.
                    if (stageSelectOffset != 0)
                    {
                        var stage = levelList[stageSelectOffset].GetComponent<StagePickScript>();
						stage.SetCurColor (fromGameColorPick);
						TitleMat1.color = stage.colorPicks[fromGameColorPick]._dark;
						TitleMat2.color = stage.colorPicks[fromGameColorPick]._light;
						TitleMat3.color = stage.colorPicks[fromGameColorPick]._third;
					}
					// Snaps the camera straight to the stage pose and puts the curtain over the
					// view; after 1 s the curtain rises toward y 6.
					transform.position = chooseStagePos;
					transform.rotation = Quaternion.Euler (chooseStageRot);
					GetComponent<Camera> ().fieldOfView = chooseStageFOV;
					Curtain.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
					Curtain.localPosition = new Vector3 (0, 0, 4.2f);
					hasLoadedToStage = true;
				} 
				if (stageSelectTimer > 1)
				{
					Curtain.localPosition = Vector3.Lerp (Curtain.localPosition, new Vector3 (0, 6, 4.2f), Time.deltaTime * 1f);
				}
			}
            // Index 0 gets inStageSelect set while highlighted; leaving stage select clears it
            // again.
            if (stageSelectOffset == 0)
            {
                levelList[stageSelectOffset].GetComponent<StagePickScript>().inStageSelect = true;
            }
            // Input opens after a delay that depends on where the camera came from: 2.25 s from
            // main, 1 s from character or settings, 1.5 s after a game. Until the delay passes,
            // only the animation and logo update.
            if ((stageSelectTimer > 2.25f && lastMenuProgress == MenuState.main) || 
                (stageSelectTimer > 1f && lastMenuProgress == MenuState.character) || 
                (stageSelectTimer > 1f && lastMenuProgress == MenuState.settings) || 
                (stageSelectTimer > 1.5f && lastMenuProgress == MenuState.fromGame))
			{

				// Left and right are clamped rather than wrapped, e.g. with 8 stages the offset
				// stays between 0 and 7.
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.HorizontalLeftNoVert) && stageSelectOffset > 0)
				{
					AudioManager.PostEvent ("Play_ui_mm_sel_stage", gameObject);
					stageSelectOffset--;
				}
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.HorizontalRightNoVert) && stageSelectOffset < levelList.Length - 1)
				{
					AudioManager.PostEvent ("Play_ui_mm_sel_stage", gameObject);
					stageSelectOffset++;
				}
				// Up and down step the highlighted stage's colour pick by +1 and -1. Indices below
				// 2 change it silently, without the tick sound or hint animation.
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.VerticalUpNoHorz)) //stage picks lighten colors
				{
					if (stageSelectOffset >= 2)
					{
						AudioManager.PostEvent ("Play_ui_mm_scroll_tick", gameObject);
						ColorInstruct.GetComponent<Animation> ().Play ();
					}
					levelList[stageSelectOffset].GetComponent<StagePickScript>().UpdateColorPick(1);
					StageLogo.GetComponent<TextMesh>().color = TitleMat3.color;
				}
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.VerticalDownNoHorz)) //stage picks darken colors
				{
					if (stageSelectOffset >= 2)
					{
						AudioManager.PostEvent ("Play_ui_mm_scroll_tick", gameObject);
						ColorInstruct.GetComponent<Animation> ().Play ();
					}
					levelList[stageSelectOffset].GetComponent<StagePickScript>().UpdateColorPick(-1);
				}

				// Makes exactly one stage in levelList carry selected = true, the one at
				// stageSelectOffset.
				for (int i = 0; i < levelList.Length; i++)
				{
					if (stageSelectOffset == i)
					{
						levelList[i].GetComponent<StagePickScript>().selected = true;
					}
					else
					{
						levelList[i].GetComponent<StagePickScript>().selected = false;
					}
				}

				// Entries whose object name contains "random" are recoloured every frame.
				// Random.Range with int arguments excludes the maximum, so the colour comes from
				// one of indices 2 to Length-1 (e.g. 2 to 7 for 8 stages), using its colour pick
				// 0.
				if (levelList [stageSelectOffset].name.Contains("random"))
				{
					int randomLevel = UnityEngine.Random.Range (2, levelList.Length);
					Color randomColor = levelList [randomLevel].GetComponent<StagePickScript> ().
						GetColorPick (0)._third;

					levelList [stageSelectOffset].GetComponent<StagePickScript> ().
						RandomChange (randomColor);
				}

				//STAGE PICK CONFIRM
				if (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Action1))
				{
					// Recorded only when Action3 is also registered as pressed on the same frame
					// as the confirm.
					isRandomColor = (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Action3));

					// Each StagePickScript names the scene it adds; the entry whose scene name is
					// "Ready" means "done" and adds nothing itself.
					string sceneName = levelList [stageSelectOffset].GetComponent<StagePickScript> ().SceneName;

					if (sceneName == "Ready")
					{
						// With a playlist already built, "Ready" sets tourReady, which the Start
						// check further down this frame turns into a move to character select.
						if (GM.tourStages.Count > 0)
						{
							GM.isTour = true;
							tourReady = true;
						} 
						else if (GM.mode == GameManager.GameMode.Endless)
						{
							// Endless with an empty playlist: "Ready" adds one entry named
							// "random_stage" with no model, which is resolved to a real stage when
							// the match starts.
							AudioManager.PostEvent ("Play_ui_mm_stage_confirm", gameObject); 
							Stage newStage = new Stage ();
							newStage.name = "random_stage";
							newStage.colors = levelList [stageSelectOffset].
								GetComponent<StagePickScript> ().GetCurColorPick ();
							newStage.flipped = levelList [stageSelectOffset].GetComponent<StagePickScript> ().flipped;
							newStage.colorPickIndex = levelList [stageSelectOffset].GetComponent<StagePickScript> ().GetColorIndex ();
							GM.tourStages.Add (newStage);
							tourReady = true;
						}
					}
					// Any other entry is appended to the playlist, up to 10 entries.
					if (sceneName != "Ready")	//ADD TO PLAYLIST
					{
						if (GM.tourStages.Count < 10)
						{
							// The random-stage entry is refused when GM reports every stage
							// switched off; otherwise it is added like any other.
							if (GM.isAllStagesOff() && sceneName == "random_stage") //ban random stage only if all stages off
							{
							}
							else{
							AddStage.GetComponent<Animation>().Play();
							AudioManager.PostEvent("Play_ui_mm_stage_confirm", gameObject);

							// Playlist entry: scene name, current colour pair, flip state and
							// colour index, plus a model copied from the picker so the list is
							// visible on screen.
							Stage newStage = new Stage();
							newStage.name = sceneName;
							newStage.colors = levelList[stageSelectOffset].GetComponent<StagePickScript>().GetCurColorPick();
							newStage.flipped = levelList[stageSelectOffset].GetComponent<StagePickScript>().flipped;

							GameObject newStageModel = Instantiate(levelList[stageSelectOffset]) as GameObject;
							Vector3 newModelPos = Vector3.zero;
							// Layout is two rows of five based on how many entries exist before
							// this one. For example, with 7 entries the new one gets x =
							// -1.5·(7%5) = -3, and because 7 ≥ 5 it goes to the second row with y
							// -1 and z 0.5.
							newModelPos.x -= 1.5f * (GM.tourStages.Count % 5);
							if (GM.tourStages.Count >= 5)
							{
								newModelPos.z = 0.5f;
								newModelPos.y = -1;
							}
							Vector3 newModelRot = Vector3.zero;
							newModelRot.y = 180;
							newStageModel.GetComponent<StagePickScript>().tourStage = true;
							newStageModel.GetComponent<StagePickScript>().selected = false;

							newStageModel.GetComponent<StagePickScript>().SetCurColor(levelList[stageSelectOffset].GetComponent<StagePickScript>().GetColorIndex());
							newStageModel.GetComponent<StagePickScript>().UpdateColorPick(0);
							newStageModel.transform.position = newModelPos;
							newStageModel.transform.eulerAngles = newModelRot;
							// worldPositionStays false keeps the values set above as local offsets
							// under TourList.
							newStageModel.transform.SetParent(TourList, false);
							Vector3 appendTourPosition = TourList.position;
							TourList.position = appendTourPosition;
							newStage.model = newStageModel;
							newStage.colorPickIndex = levelList[stageSelectOffset].GetComponent<StagePickScript>().GetColorIndex();
							GM.tourStages.Add(newStage);


							// In Endless, one added stage is enough, so the same frame moves on to
							// character select.
							if (GM.mode == GameManager.GameMode.Endless)
							{
								tourReady = true;
							}
							}
						}
					}
				}

				// Backing out from stage select also accepts a held Escape key, not only a fresh
				// press.
				if (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Action2) || Input.GetKey(KeyCode.Escape)) 
				{
					StartCoroutine ("waiter");

                    menuMusicSectionB = true;
                    menuMusicSectionA = false;
                    menuMusicSectionC = false;

					// Empties the playlist from the end, destroying each entry's model so no
					// copies are left under TourList.
					while (GM.tourStages.Count != 0)
					{
						int removeIndex = GM.tourStages.Count - 1;
						Stage removeStage = GM.tourStages [removeIndex];

						Destroy (removeStage.model);

						GM.tourStages.RemoveAt (removeIndex);
					}
					// Clearing the mode also ends the tutorial path, so the Play and Tutorial
					// tiles behave normally on the next visit.
					GM.mode = GameManager.GameMode.None;
					GM.practice = GameManager.GameMode.None;

					TutorialPICK.SetActive (false);
					EditList.gameObject.SetActive (true);
					RemoveLastStage.gameObject.SetActive (true);
					AudioManager.PostEvent ("Play_ui_mm_door_slide_out", gameObject);
					// The return to main then plays the from-stage door animation, with titleTimer
					// starting from 0.
					lastMenuProgress = menuProgress;
					menuProgress = MenuState.main;
					titleTimer = 0;
					// Hands the highlight back to index 0 and restores the inspector colour to
					// TitleMat3, undoing the stage preview.
					levelList [stageSelectOffset].GetComponent<StagePickScript>().selected = false;
					levelList [0].GetComponent<StagePickScript>().selected = true;
					levelList[0].GetComponent<StagePickScript>().inStageSelect = false;
					TitleMat3.color = TitleColor3;
				}

				// Start, Options or tourReady all lead to character select, but only with at least
				// one stage queued. tourReady is cleared either way, so it never carries over to a
				// later frame.
				if (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Start) || CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Options) || tourReady)
				{
					if (GM.tourStages.Count != 0) {
						lastMenuProgress = menuProgress;
						menuProgress = MenuState.character;
						characterSelectTimer = 0;
						// Markers are given their device models on entry; afterwards the hot-plug
						// check in Update refreshes them.
						CheckSetControllerImage ();

						levelList[stageSelectOffset].GetComponent<StagePickScript>().selected = false;
						levelList[0].GetComponent<StagePickScript>().selected = true;
						levelList[0].GetComponent<StagePickScript>().inStageSelect = false;
						TitleMat3.color = TitleColor3;

						ReadySprite.GetComponent<SpriteRenderer> ().color = TitleMat3.color;
					}
					tourReady = false;
				}
				
				// Action3 drops the last queued stage and its model, but not in Endless, where the
				// playlist is built for the player.
				if (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Action3) && GM.mode != GameManager.GameMode.Endless && GM.tourStages.Count != 0)
				{
					Stage removeStage = GM.tourStages [GM.tourStages.Count - 1];
					GM.tourStages.Remove (removeStage);
					RemoveLastStage.GetComponent<Animation> ().Play ();
					AudioManager.PostEvent ("Play_ui_mm_settings_back", gameObject);
					Destroy (removeStage.model);
				}
				// Action4 switches to editing the queued list, starting at its first entry.
				// lastMenuProgress is left alone, so a return to stage select has its input open
				// at once.
				if (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Action4) && GM.tourStages.Count != 0)
				{
					menuProgress = MenuState.editList;
					AudioManager.PostEvent ("Play_ui_mm_stage_confirm", gameObject);
					levelList [stageSelectOffset].GetComponent<StagePickScript>().selected = false;
					tourStageSelectOffset = 0;
					GM.tourStages [tourStageSelectOffset].model.GetComponent<StagePickScript> ().selected = true;
					SelectStages.gameObject.SetActive (true);
					SelectText.gameObject.SetActive (true);
					EditList.gameObject.SetActive (false);
					ColorInstruct.gameObject.SetActive (false);
					AddStage.gameObject.SetActive (false);
					RemoveStage.gameObject.SetActive (true);
					RemoveLastStage.gameObject.SetActive (false);
					SelectStages.GetComponent<Animation> ().Play ();
				}
			}

			// Slides the stage strip so it moves by one 1.5-unit slot per offset step, e.g. offset
			// 4 targets x = -6.
			StageManager.position = Vector3.Lerp(StageManager.position, new Vector3(-stageSelectOffset * 1.5f, 3.3f, 25f), Time.deltaTime * 8);
		}
		else if (menuProgress == MenuState.editList)
		{
			// While editing, the stage name and its colour follow the selected playlist entry
			// instead of the stage strip.
			StageLogo.GetComponent<TextMesh>().text = GM.tourStages[tourStageSelectOffset].model.GetComponentInChildren<TextMesh>().text;
			StageLogo.GetComponent<TextMesh> ().color = GM.tourStages [tourStageSelectOffset].model.GetComponent<StagePickScript>().GetCurColorPick()._third;

			// With an empty playlist, this state sends the player straight back to stage select.
			if (GM.tourStages.Count != 0)
			{
				//BUILDING PLAYLIST for tour
				if (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Action1)) //REMOVE STAGE FROM PLAYLIST
				{
					// Action1 removes the selected entry and destroys its model.
					RemoveStage.GetComponent<Animation> ().Play ();
					Stage removeThisStage = GM.tourStages [tourStageSelectOffset];

					// If the last entry is removed, the index steps back first, so it still points
					// at an entry, e.g. 3 entries with index 2 leaves index 1.
					if (tourStageSelectOffset == GM.tourStages.Count - 1) //remove the last item on the playlist, backup 1
						tourStageSelectOffset--;

					GM.tourStages.Remove (removeThisStage);
					AudioManager.PostEvent ("Play_ui_mm_settings_back", gameObject);
					Destroy (removeThisStage.model);

					// Removing the final entry returns to stage select and restores the add-mode
					// prompts.
					if (GM.tourStages.Count == 0)
					{
						menuProgress = MenuState.stage;
						SelectStages.gameObject.SetActive (false);
						SelectText.gameObject.SetActive (false);
						EditList.gameObject.SetActive (true);
						ColorInstruct.gameObject.SetActive (true);
						AddStage.gameObject.SetActive (true);
						RemoveStage.gameObject.SetActive (false);
						RemoveLastStage.gameObject.SetActive (true);
					}
					else
					{
						GM.tourStages [tourStageSelectOffset].model.GetComponent<StagePickScript> ().selected = true;
					}
					//RESET POSITIONS
					for (int i = 0; i < GM.tourStages.Count; i++)
					{
						// Re-packs the remaining models with the same two-row formula used when
						// adding, so gaps close; entry i goes to x = -1.5·(i%5), and entries from
						// 5 on go to the second row.
						Vector3 newModelPos = Vector3.zero;
						newModelPos.x -= 1.5f * (i % 5);
						if (i >= 5)
						{
							newModelPos.z = 0.5f;
							newModelPos.y = -1;
						}
						GM.tourStages [i].model.transform.localPosition = newModelPos;
					}
				}

				// Left wraps: from index 0 it goes to the last entry. The current entry is
				// deselected before the index changes.
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.HorizontalLeftNoVert)) //l
				{
					resetTourList (GM.tourStages [tourStageSelectOffset].model.transform);	//reset
					tourStageSelectOffset--;
					// With a single entry there is nowhere to move, so no scroll sound plays.
					if (GM.tourStages.Count != 1)
					{
						AudioManager.PostEvent ("Play_ui_mm_settings_scroll", gameObject);																		//scroll
					}
					if (tourStageSelectOffset < 0)
					{
						tourStageSelectOffset = GM.tourStages.Count - 1;
					}
					GM.tourStages [tourStageSelectOffset].model.GetComponent<StagePickScript> ().selected = true;
				}

				// Right wraps from the last entry back to 0.
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.HorizontalRightNoVert)) //r
				{
					resetTourList (GM.tourStages [tourStageSelectOffset].model.transform);
					if (GM.tourStages.Count != 1)
					{
						AudioManager.PostEvent ("Play_ui_mm_settings_scroll", gameObject);	
					}
					tourStageSelectOffset++;
					if (tourStageSelectOffset == GM.tourStages.Count)
					{
						tourStageSelectOffset = 0;
					}
					GM.tourStages [tourStageSelectOffset].model.GetComponent<StagePickScript> ().selected = true;
				}

				//VERTICAL SCROLL
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.VerticalDownNoHorz) && tourStageSelectOffset < 5 && tourStageSelectOffset + 5 < GM.tourStages.Count) //d
				{
					// Down jumps from the first row to the entry directly below, allowed only if
					// that entry exists, e.g. with 7 entries index 1 goes to 6, while index 3
					// stays put.
					resetTourList (GM.tourStages [tourStageSelectOffset].model.transform);
					AudioManager.PostEvent ("Play_ui_mm_settings_scroll", gameObject);
					tourStageSelectOffset += 5;
					GM.tourStages [tourStageSelectOffset].model.GetComponent<StagePickScript> ().selected = true;
				}

				// Up jumps from the second row back by 5, e.g. index 6 goes to 1.
				if (CM.AnyDeviceGetAxis (ChambaraInput.InputType.VerticalUpNoHorz) && tourStageSelectOffset >= 5) //u
				{
					resetTourList (GM.tourStages [tourStageSelectOffset].model.transform);
					AudioManager.PostEvent ("Play_ui_mm_settings_scroll", gameObject);
					tourStageSelectOffset -= 5;
					GM.tourStages [tourStageSelectOffset].model.GetComponent<StagePickScript> ().selected = true;
				}
			}
			else
			{
				menuProgress = MenuState.stage;
				SelectStages.gameObject.SetActive (false);
				SelectText.gameObject.SetActive (false);
				EditList.gameObject.SetActive (true);
				ColorInstruct.gameObject.SetActive (true);
				AddStage.gameObject.SetActive (true);
				RemoveStage.gameObject.SetActive (false);
				RemoveLastStage.gameObject.SetActive (true);
			}

			// Action4 or Action2 returns to adding stages. The stage timer is not reset, so stage
			// input is open at once.
			if (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Action4) || CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Action2)) //return --> add stages
			{
				menuProgress = MenuState.stage;
				SelectStages.gameObject.SetActive (false);
				SelectText.gameObject.SetActive (false);
				EditList.gameObject.SetActive (true);
				ColorInstruct.gameObject.SetActive (true);
				AddStage.gameObject.SetActive (true);
				RemoveStage.gameObject.SetActive (false);
				RemoveLastStage.gameObject.SetActive (true);
				// Restores the strip highlight that was cleared on entering edit mode.
				levelList [stageSelectOffset].GetComponent<StagePickScript>().selected = true;


				//RETURN BACK TO STAGE SELECT
				if (GM.tourStages.Count != 0)
				{
					resetTourList (GM.tourStages [tourStageSelectOffset].model.transform);
				}
				SelectStages.gameObject.SetActive (false);
				SelectText.gameObject.SetActive (false);
				EditList.gameObject.SetActive (true);
				ColorInstruct.gameObject.SetActive (true);
				AddStage.gameObject.SetActive (true);
				RemoveStage.gameObject.SetActive (false);
				RemoveLastStage.gameObject.SetActive (true);

			}
			// Start or Options from edit mode goes straight to character select if anything is
			// queued.
			if (CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Start) || CM.AnyDeviceGetKeyDown (ChambaraInput.InputType.Options))
			{
				if (GM.tourStages.Count != 0)
				{
					resetTourList (GM.tourStages [tourStageSelectOffset].model.transform);

					lastMenuProgress = menuProgress;
					menuProgress = MenuState.character;
					characterSelectTimer = 0;
					CheckSetControllerImage ();
					ReadySprite.GetComponent<SpriteRenderer> ().color = TitleMat3.color;


					SelectStages.gameObject.SetActive (false);
					SelectText.gameObject.SetActive (false);
					EditList.gameObject.SetActive (true);
					ColorInstruct.gameObject.SetActive (false);
					AddStage.gameObject.SetActive (true);
					RemoveStage.gameObject.SetActive (false);
					RemoveLastStage.gameObject.SetActive (true);
				}
			}
		}

		// Snapshot of the device count for the character and startingGame blocks below; the
		// hot-plug check at the top of Update has already refreshed it this frame.
		int deviceCount = lastDevicesCount;
        if (menuProgress == MenuState.character)
        {
            // Character select. Markers are per controller slot and move between left, middle and
            // right; teams are read from the counts on each side.
            InvertUI.gameObject.SetActive(true);
            Curtain.localPosition = new Vector3(0, 12, 7.12f);
			LogoFront.localPosition = new Vector3 (0, 100, 0);

			// Re-finds the markers every frame and refreshes the player names.
			UpdatePlayerMarkers ();

            // Grows the ready board toward (3, 3, 2.5) until it is within 0.01, then stops
            // lerping.
            if (Vector3.Distance(ReadyBackboard.transform.localScale, new Vector3(3f, 3f, 2.5f)) > 0.01f)
            {
                ReadyBackboard.transform.localScale = Vector3.Lerp(ReadyBackboard.transform.localScale, new Vector3(3f, 3f, 2.5f), Time.deltaTime * 4);
            }

            characterSelectTimer += Time.deltaTime;

			//moving in
			if (characterSelectTimer < 0.75f)
			{
				// For the first 0.75 s the ready board and sprite stay hidden while the camera
				// heads down the hallway.
				ReadyBackboard.localPosition = offReadyPos;
				ReadySprite.localScale = new Vector3 (0, 0, 0);

				// The hallway sound plays once; it is re-armed after 1.25 s.
				if (playSwishOnce)
				{
					AudioManager.PostEvent ("Play_ui_mm_hallway_delay", gameObject);
					playSwishOnce = false;
				}

				transform.position = Vector3.Lerp (transform.position, midToCharacterPos, Time.deltaTime * 4);
				transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (midToCharacterRot), Time.deltaTime * 4);
			}
			//arriving in 
			if (characterSelectTimer > 0.75f)
			{
				// After 0.75 s the camera moves in and zooms to the marker board.
				transform.position = Vector3.Lerp (transform.position, chooseCharacterPos, Time.deltaTime * 4);
				transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (chooseCharacterRot), Time.deltaTime * 4);
				GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, chooseCharacterFOV, Time.deltaTime * 4);
			}

            //BATTLE
			if (characterSelectTimer > 1.25f)
			{
                //can only add number of markers available. If 2, only 2 can join.
				playSwishOnce = true;
			 	//P1 - 0
				var P1MarkerTarget = Vector3.zero;
				// Markers become interactive after 1.25 s. These locals shadow the fields of the
				// same name, so only this frame's marker positions use them.
				var P2MarkerTarget = Vector3.zero;
				var P3MarkerTarget = Vector3.zero;
				var P4MarkerTarget = Vector3.zero;

				// Slot 0 takes part only if at least one device is connected; slots 1 to 3 below
				// need 2, 3 and 4 devices in the same way.
				if (deviceCount >= 1)
				{
                    //Update Marker
                    P1Marker.localScale = Vector3.Lerp(P1Marker.localScale, new Vector3(0.25f, 1, 1), Time.deltaTime * 4);

					// Row y is fixed per player and column z follows the chosen side, e.g. P1 on
					// the right targets (-42, 4.75, 16.5).
					if (P1CharacterSelect == BSelectPosition.middle)
					{
						P1MarkerTarget = new Vector3 (defaultMarkerX, defaultP1MarkerY, defaultMarkerZMiddle);
					}
					if (P1CharacterSelect == BSelectPosition.left)
					{
						P1MarkerTarget = new Vector3 (defaultMarkerX, defaultP1MarkerY, defaultMarkerZLeft);
					}
					if (P1CharacterSelect == BSelectPosition.right)
					{
						P1MarkerTarget = new Vector3 (defaultMarkerX, defaultP1MarkerY, defaultMarkerZRight);
					}

					P1Marker.position = Vector3.Lerp (P1Marker.position, P1MarkerTarget, Time.deltaTime * 8);

                    // IsAxisFired on this slot's own device moves its marker, clamped to left
                    // through right, so it cannot reach the far-right values.
                    if (CM.GetXthDevice(0).IsAxisFired(ChambaraInput.InputType.HorizontalLeft) && P1CharacterSelect > BSelectPosition.left)
					{
						P1CharacterSelect--;
						AudioManager.PostEvent ("Play_ui_mm_sel_char_01", gameObject);
					}
                    if (CM.GetXthDevice(0).IsAxisFired(ChambaraInput.InputType.HorizontalRight) && P1CharacterSelect < BSelectPosition.right)
					{
						P1CharacterSelect++;
						AudioManager.PostEvent ("Play_ui_mm_sel_char_02", gameObject);
					}

					// Action4 flips inverted controls for this slot only, and the icon below
					// scales in or out to match.
					if (CM.GetXthDevice(0).GetKeyDown(InputType.Action4))
                    {
                        p1Inverted = !p1Inverted;
                    }

                    P1Invert.localScale = Vector3.Lerp(P1Invert.localScale, p1Inverted ? invertIconScale : Vector3.zero, Time.deltaTime * 4);

                    // The arrow toward the edge the marker cannot move to shrinks to zero, while
                    // the other arrow shows.
                    if (P1CharacterSelect == BSelectPosition.left)
					{
						P1Marker.Find ("ArrowL").localScale = Vector3.Lerp (P1Marker.Find ("ArrowL").localScale, Vector3.zero, Time.deltaTime * 8);
						P1Marker.Find ("ArrowR").localScale = Vector3.Lerp (P1Marker.Find ("ArrowR").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
					}
					if (P1CharacterSelect == BSelectPosition.middle)
					{
						P1Marker.Find ("ArrowL").localScale = Vector3.Lerp (P1Marker.Find ("ArrowL").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
						P1Marker.Find ("ArrowR").localScale = Vector3.Lerp (P1Marker.Find ("ArrowR").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
					}
					if (P1CharacterSelect == BSelectPosition.right)
					{
						P1Marker.Find ("ArrowR").localScale = Vector3.Lerp (P1Marker.Find ("ArrowR").localScale, Vector3.zero, Time.deltaTime * 8);
						P1Marker.Find ("ArrowL").localScale = Vector3.Lerp (P1Marker.Find ("ArrowL").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
					}

					// Arrows pulse outward by sin(4t)/8, up to 0.125 either way, around ±0.75 on
					// z.
					P1Marker.Find ("ArrowL").localPosition = Vector3.Lerp (P1Marker.Find ("ArrowL").localPosition, 
						new Vector3 (0f, 0, -0.75f - Mathf.Sin(Time.time * 4) / 8), Time.deltaTime * 8);
					P1Marker.Find ("ArrowR").localPosition = Vector3.Lerp (P1Marker.Find ("ArrowR").localPosition, 
						new Vector3 (0f, 0, 0.75f + Mathf.Sin(Time.time * 4) / 8), Time.deltaTime * 8);

					// Markers rock around z by up to ±20 degrees at half the arrow pulse rate.
					P1Marker.localRotation = Quaternion.Lerp (P1Marker.localRotation, Quaternion.Euler (0f, 
						0f, Mathf.Sin(Time.time * 2) * 20), Time.deltaTime * 8);
				} else
				{
					// A slot without a device shrinks away and is reset to middle, so it never
					// counts toward a team.
					P1Marker.localScale = Vector3.Lerp (P1Marker.localScale, Vector3.zero, Time.deltaTime * 4);

					P1MarkerTarget = new Vector3 (defaultMarkerX, defaultP1MarkerY, defaultMarkerZMiddle);
					P1Marker.Find ("ArrowL").localScale = Vector3.Lerp (P1Marker.Find ("ArrowL").localScale, Vector3.zero, Time.deltaTime * 8);
					P1Marker.Find ("ArrowR").localScale = Vector3.Lerp (P1Marker.Find ("ArrowR").localScale, Vector3.zero, Time.deltaTime * 8);
					P1CharacterSelect = BSelectPosition.middle;
				}
				//P2 - 1
				if (deviceCount >= 2)
				{
                    //Update Marker Scale
                    P2Marker.localScale = Vector3.Lerp(P2Marker.localScale, new Vector3(0.25f, 1, 1), Time.deltaTime * 4);

					// Same handling as P1 for slot 1, on row y 3.92, using device 1's input.
					if (P2CharacterSelect == BSelectPosition.middle)
					{
						P2MarkerTarget = new Vector3 (defaultMarkerX, defaultP2MarkerY, defaultMarkerZMiddle);
					}
					if (P2CharacterSelect == BSelectPosition.left)
					{
						P2MarkerTarget = new Vector3 (defaultMarkerX, defaultP2MarkerY, defaultMarkerZLeft);
					}
					if (P2CharacterSelect == BSelectPosition.right)
					{
						P2MarkerTarget = new Vector3 (defaultMarkerX, defaultP2MarkerY, defaultMarkerZRight);
					}

					P2Marker.position = Vector3.Lerp (P2Marker.position, P2MarkerTarget, Time.deltaTime * 8);
                    if (CM.GetXthDevice(1).IsAxisFired(ChambaraInput.InputType.HorizontalLeft) && P2CharacterSelect > BSelectPosition.left)
                    {
                        P2CharacterSelect--;
                        AudioManager.PostEvent("Play_ui_mm_sel_char_01", gameObject);                        
                    }
                    if (CM.GetXthDevice(1).IsAxisFired(ChambaraInput.InputType.HorizontalRight) && P2CharacterSelect < BSelectPosition.right)
                    {
                        P2CharacterSelect++;
                        AudioManager.PostEvent("Play_ui_mm_sel_char_02", gameObject);
                    }

                    if (CM.GetXthDevice(1).GetKeyDown(InputType.Action4))
                    {
                        p2Inverted = !p2Inverted;
                    }

                    P2Invert.localScale = Vector3.Lerp(P2Invert.localScale, p2Inverted ? invertIconScale : Vector3.zero, Time.deltaTime * 4);

                    if (P2CharacterSelect == BSelectPosition.left)
                    {
                        P2Marker.Find("ArrowL").localScale = Vector3.Lerp(P2Marker.Find("ArrowL").localScale, Vector3.zero, Time.deltaTime * 8);
                        P2Marker.Find("ArrowR").localScale = Vector3.Lerp(P2Marker.Find("ArrowR").localScale, new Vector3(0.25f, 1, 1), Time.deltaTime * 8);
                    }
                    if (P2CharacterSelect == BSelectPosition.middle)
                    {
                        P2Marker.Find("ArrowL").localScale = Vector3.Lerp(P2Marker.Find("ArrowL").localScale, new Vector3(0.25f, 1, 1), Time.deltaTime * 8);
                        P2Marker.Find("ArrowR").localScale = Vector3.Lerp(P2Marker.Find("ArrowR").localScale, new Vector3(0.25f, 1, 1), Time.deltaTime * 8);
                    }
                    if (P2CharacterSelect == BSelectPosition.right)
                    {
                        P2Marker.Find("ArrowR").localScale = Vector3.Lerp(P2Marker.Find("ArrowR").localScale, Vector3.zero, Time.deltaTime * 8);
                        P2Marker.Find("ArrowL").localScale = Vector3.Lerp(P2Marker.Find("ArrowL").localScale, new Vector3(0.25f, 1, 1), Time.deltaTime);
                    }

                    P2Marker.Find ("ArrowL").localPosition = Vector3.Lerp (P2Marker.Find ("ArrowL").localPosition, 
						new Vector3 (0f, 0, -0.75f - Mathf.Sin(Time.time * 4) / 8), Time.deltaTime * 8);
					P2Marker.Find ("ArrowR").localPosition = Vector3.Lerp (P2Marker.Find ("ArrowR").localPosition, 
						new Vector3 (0f, 0, 0.75f + Mathf.Sin(Time.time * 4) / 8), Time.deltaTime * 8);

					P2Marker.localRotation = Quaternion.Lerp (P2Marker.localRotation, Quaternion.Euler (0f, 
						0f, Mathf.Sin(Time.time * 2) * 20), Time.deltaTime * 8);
				} else
				{
					P2Marker.localScale = Vector3.Lerp (P2Marker.localScale, Vector3.zero, Time.deltaTime * 4);

					P2MarkerTarget = new Vector3 (defaultMarkerX, defaultP2MarkerY, defaultMarkerZMiddle);
					P2Marker.Find ("ArrowL").localScale = Vector3.Lerp (P2Marker.Find ("ArrowL").localScale, Vector3.zero, Time.deltaTime * 8);
					P2Marker.Find ("ArrowR").localScale = Vector3.Lerp (P2Marker.Find ("ArrowR").localScale, Vector3.zero, Time.deltaTime * 8);
					P2CharacterSelect = BSelectPosition.middle;
				}
				//P3 - 2
				if (deviceCount >= 3)
				{
                    //Update Marker Scale
                    P3Marker.localScale = Vector3.Lerp(P3Marker.localScale, new Vector3(0.25f, 1, 1), Time.deltaTime * 4);

					if (P3CharacterSelect == BSelectPosition.middle)
					{
						P3MarkerTarget = new Vector3 (defaultMarkerX, defaultP3MarkerY, defaultMarkerZMiddle);
					}
					if (P3CharacterSelect == BSelectPosition.left)
					{
						P3MarkerTarget = new Vector3 (defaultMarkerX, defaultP3MarkerY, defaultMarkerZLeft);
					}
					if (P3CharacterSelect == BSelectPosition.right)
					{
						P3MarkerTarget = new Vector3 (defaultMarkerX, defaultP3MarkerY, defaultMarkerZRight);
					}

					// Slot 2 caches its device once for the three input checks; rows for slots 2
					// and 3 are y 3.08 and 2.25.
					ChambaraDevice p3Device = CM.GetXthDevice(2);
					P3Marker.position = Vector3.Lerp (P3Marker.position, P3MarkerTarget, Time.deltaTime * 8);
					if (p3Device.IsAxisFired(InputType.HorizontalLeft) && P3CharacterSelect > BSelectPosition.left)
					{
						P3CharacterSelect--;
						AudioManager.PostEvent ("Play_ui_mm_sel_char_01", gameObject);
					}
					if (p3Device.IsAxisFired(InputType.HorizontalRight) && P3CharacterSelect < BSelectPosition.right)
					{
						P3CharacterSelect++;
						AudioManager.PostEvent ("Play_ui_mm_sel_char_02", gameObject);
					}

                    if (p3Device.GetKeyDown(InputType.Action4))
                    {
                        p3Inverted = !p3Inverted;
                    }

                    P3Invert.localScale = Vector3.Lerp(P3Invert.localScale, p3Inverted ? invertIconScale : Vector3.zero, Time.deltaTime * 4);

                    if (P3CharacterSelect == BSelectPosition.left)
					{
						P3Marker.Find ("ArrowL").localScale = Vector3.Lerp (P3Marker.Find ("ArrowL").localScale, Vector3.zero, Time.deltaTime * 8);
						P3Marker.Find ("ArrowR").localScale = Vector3.Lerp (P3Marker.Find ("ArrowR").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
					}
					if (P3CharacterSelect == BSelectPosition.middle)
					{
						P3Marker.Find ("ArrowL").localScale = Vector3.Lerp (P3Marker.Find ("ArrowL").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
						P3Marker.Find ("ArrowR").localScale = Vector3.Lerp (P3Marker.Find ("ArrowR").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
					}
					if (P3CharacterSelect == BSelectPosition.right)
					{
						P3Marker.Find ("ArrowR").localScale = Vector3.Lerp (P3Marker.Find ("ArrowR").localScale, Vector3.zero, Time.deltaTime * 8);
						P3Marker.Find ("ArrowL").localScale = Vector3.Lerp (P3Marker.Find ("ArrowL").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
					}

					P3Marker.Find ("ArrowL").localPosition = Vector3.Lerp (P3Marker.Find ("ArrowL").localPosition, 
						new Vector3 (0f, 0, -0.75f - Mathf.Sin(Time.time * 4) / 8), Time.deltaTime * 8);
					P3Marker.Find ("ArrowR").localPosition = Vector3.Lerp (P3Marker.Find ("ArrowR").localPosition, 
						new Vector3 (0f, 0, 0.75f + Mathf.Sin(Time.time * 4) / 8), Time.deltaTime * 8);

					P3Marker.localRotation = Quaternion.Lerp (P3Marker.localRotation, Quaternion.Euler (0f, 
						0f, Mathf.Sin(Time.time * 2) * 20), Time.deltaTime * 8);
				} else
				{
					P3Marker.localScale = Vector3.Lerp (P3Marker.localScale, Vector3.zero, Time.deltaTime * 4);

					P3MarkerTarget = new Vector3 (defaultMarkerX, defaultP3MarkerY, defaultMarkerZMiddle);
					P3Marker.Find ("ArrowL").localScale = Vector3.Lerp (P3Marker.Find ("ArrowL").localScale, Vector3.zero, Time.deltaTime * 8);
					P3Marker.Find ("ArrowR").localScale = Vector3.Lerp (P3Marker.Find ("ArrowR").localScale, Vector3.zero, Time.deltaTime * 8);
					P3CharacterSelect = BSelectPosition.middle;
				}
				//P4 - 3
				if (deviceCount >= 4)
				{
                    //Update Marker Scale
                    P4Marker.localScale = Vector3.Lerp(P4Marker.localScale, new Vector3(0.25f, 1, 1), Time.deltaTime * 4);

					if (P4CharacterSelect == BSelectPosition.middle)
					{
						P4MarkerTarget = new Vector3 (defaultMarkerX, defaultP4MarkerY, defaultMarkerZMiddle);
					}
					if (P4CharacterSelect == BSelectPosition.left)
					{
						P4MarkerTarget = new Vector3 (defaultMarkerX, defaultP4MarkerY, defaultMarkerZLeft);
					}
					if (P4CharacterSelect == BSelectPosition.right)
					{
						P4MarkerTarget = new Vector3 (defaultMarkerX, defaultP4MarkerY, defaultMarkerZRight);
					}

					P4Marker.position = Vector3.Lerp (P4Marker.position, P4MarkerTarget, Time.deltaTime * 8);
					if (CM.GetXthDevice(3).IsAxisFired(InputType.HorizontalLeft) && P4CharacterSelect > BSelectPosition.left)
					{
						P4CharacterSelect--;
						AudioManager.PostEvent ("Play_ui_mm_sel_char_01", gameObject);
					}
					if (CM.GetXthDevice(3).IsAxisFired(InputType.HorizontalRight) && P4CharacterSelect < BSelectPosition.right)
					{
						P4CharacterSelect++;
						AudioManager.PostEvent ("Play_ui_mm_sel_char_02", gameObject);
					}

                    if (CM.GetXthDevice(3).GetKeyDown(InputType.Action4))
                    {
                        p4Inverted = !p4Inverted;
                    }

                    P4Invert.localScale = Vector3.Lerp(P4Invert.localScale, p4Inverted ? invertIconScale : Vector3.zero, Time.deltaTime * 4);

                    if (P4CharacterSelect == BSelectPosition.left)
					{
						P4Marker.Find ("ArrowL").localScale = Vector3.Lerp (P4Marker.Find ("ArrowL").localScale, Vector3.zero, Time.deltaTime * 8);
						P4Marker.Find ("ArrowR").localScale = Vector3.Lerp (P4Marker.Find ("ArrowR").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
					}
					if (P4CharacterSelect == BSelectPosition.middle)
					{
						P4Marker.Find ("ArrowL").localScale = Vector3.Lerp (P4Marker.Find ("ArrowL").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
						P4Marker.Find ("ArrowR").localScale = Vector3.Lerp (P4Marker.Find ("ArrowR").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime * 8);
					}
					if (P4CharacterSelect == BSelectPosition.right)
					{
						P4Marker.Find ("ArrowR").localScale = Vector3.Lerp (P4Marker.Find ("ArrowR").localScale, Vector3.zero, Time.deltaTime * 8);
						P4Marker.Find ("ArrowL").localScale = Vector3.Lerp (P4Marker.Find ("ArrowL").localScale, new Vector3 (0.25f, 1, 1), Time.deltaTime);
					}

					P4Marker.Find ("ArrowL").localPosition = Vector3.Lerp (P4Marker.Find ("ArrowL").localPosition, 
						new Vector3 (0f, 0, -0.75f - Mathf.Sin(Time.time * 4) / 8), Time.deltaTime * 8);
					P4Marker.Find ("ArrowR").localPosition = Vector3.Lerp (P4Marker.Find ("ArrowR").localPosition, 
						new Vector3 (0f, 0, 0.75f + Mathf.Sin(Time.time * 4) / 8), Time.deltaTime * 8);

					P4Marker.localRotation = Quaternion.Lerp (P4Marker.localRotation, Quaternion.Euler (0f, 
						0f, Mathf.Sin(Time.time * 2) * 20), Time.deltaTime * 8);
				} else
				{
					P4Marker.localScale = Vector3.Lerp (P4Marker.localScale, Vector3.zero, Time.deltaTime * 4);

					P4MarkerTarget = new Vector3 (defaultMarkerX, defaultP4MarkerY, defaultMarkerZMiddle);
					P4Marker.Find ("ArrowL").localScale = Vector3.Lerp (P4Marker.Find ("ArrowL").localScale, Vector3.zero, Time.deltaTime * 8);
					P4Marker.Find ("ArrowR").localScale = Vector3.Lerp (P4Marker.Find ("ArrowR").localScale, Vector3.zero, Time.deltaTime * 8);
					P4CharacterSelect = BSelectPosition.middle;
				}

				//MODIFY TEXTURES BASED ON CHARACTER SELECT

				int left = 0;
				// Counts players per side. Markers on the left use colours (Mat1, Mat2), on the
				// right the same pair swapped, and in the middle TitleMat3 with black.
				int right = 0;
				if (P1CharacterSelect == BSelectPosition.left)
				{
					left++;
					P1Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat1.color, TitleMat2.color);
				} 
				else
					if (P1CharacterSelect == BSelectPosition.right)
				{
					right++;
					P1Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat2.color, TitleMat1.color);
				} 
				else
				{
					P1Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat3.color, Color.black);
				}

				if (P2CharacterSelect == BSelectPosition.left)
				{
					left++;
					P2Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat1.color, TitleMat2.color);
				} 
				else
					if (P2CharacterSelect == BSelectPosition.right)
				{
					right++;
					P2Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat2.color, TitleMat1.color);
				} 
				else
				{
					P2Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat3.color, Color.black);
				}

				if (P3CharacterSelect == BSelectPosition.left)
				{
					left++;
					P3Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat1.color, TitleMat2.color);
				} 
				else
					if (P3CharacterSelect == BSelectPosition.right)
				{
					right++;
					P3Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat2.color, TitleMat1.color);
				} 
				else
				{
					P3Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat3.color, Color.black);
				}

				if (P4CharacterSelect == BSelectPosition.left)
				{
					left++;
					P4Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat1.color, TitleMat2.color);
				} 
				else
					if (P4CharacterSelect == BSelectPosition.right)
				{
					right++;
					P4Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat2.color, TitleMat1.color);
				} 
				else
				{
					P4Marker.GetComponent<ControllerMarker>().UpdateColor(TitleMat3.color, Color.black);
				}

				// The ready board slides up to its visible height once markers are active.
				ReadyBackboard.localPosition = Vector3.Lerp(ReadyBackboard.localPosition, readyPos, 8 * Time.deltaTime);

				//READY STATUS
				bool ready;
				// Endless also allows one player on one side alone. For example, left 1 and right
				// 0 is ready in Endless only, while left 2 and right 1 is never ready.
				if (GM.mode == GameManager.GameMode.Endless)
				{
					ready = (left + right == 1) || (left == 1 && right == 1) || (left == 2 && right == 2);
				} 
				else
				{
					// Versus needs matched teams: 1 against 1, or 2 against 2.
					ready = (left == 1 && right == 1) || (left == 2 && right == 2);
				} 
				// The ready sprite scales in when the sides are valid and out when they are not.
				ReadySprite.localScale = Vector3.Lerp (ReadySprite.localScale, 
					ready ? readySpriteScale : new Vector3 (0, 0, 0), 12 * Time.deltaTime);

				// With fewer than 2 devices, outside Endless, Action1 toggles the guide overlay
				// explaining that a match cannot start.
				if (lastDevicesCount < 2 && CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action1) && GM.mode != GameManager.GameMode.Endless) 
				{
                    if (swoopDown.activeSelf)
                    {
                        swoopDown.transform.localScale = new Vector3(0.089f, 0.089f, 0.089f);
                        swoopDown.SetActive(false);
                        pauseInput = false;
                    }
                    else
                    {
                        swoopDown.transform.localScale = new Vector3(0.026f, 0.026f, 0.026f);
                        swoopDown.SetActive(true);
                        StartCoroutine("playSfxUnavailable");
                        pauseInput = true;
                    }
                }
                // The guide hides itself as soon as a second device appears.
                if (swoopDown.activeSelf && lastDevicesCount >= 2)
                {
                    swoopDown.SetActive(false);
                    pauseInput = false;
                }
                // Back input also hides the guide; the back handler further down runs on the same
                // input and leaves the state.
                if (CM.AnyDeviceGetKey(InputType.Action2) || Input.GetKey(KeyCode.Escape))
                {
                    swoopDown.transform.localScale = new Vector3(0.089f, 0.089f, 0.089f);
                    swoopDown.SetActive(false);
                    pauseInput = false;
                }
                // With one player per side, the confirm is accepted only from a slot that is on a
                // side (middle and device-less slots are skipped) and only after 1.75 s.
                if (left == 1 && right == 1) //if team of 2
				{
					for (int i = 0; i < 4; i++) 
					{
						if (i == 0 && P1CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (i == 1 && P2CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (i == 2 && P3CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (i == 3 && P4CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (CM.GetXthDevice (i).GetKeyDown (ChambaraInput.InputType.Action1) && characterSelectTimer > 1.75f) 
						{
							AudioManager.PostEvent("Play_ui_mm_sel_char_03", gameObject);
							InvertUI.gameObject.SetActive (false);
							// Locks the match at 2 players, moves to modifier setup and works out
							// where each marker travels.
							matchPlayerNum = 2;
							menuProgress = MenuState.setModifiers;
							p1PrevLocation = P1Marker;
							p2PrevLocation = P2Marker;
							p3PrevLocation = P3Marker;
							p4PrevLocation = P4Marker;

							SetControllerLerpTarget ();
							Curtain.localPosition = new Vector3 (0, 12f, 7.12f);
							// FinalCurtain sets moveCurtain after 1 s, which startingGame needs
							// before it can lower the curtain and start.
							StartCoroutine ("FinalCurtain", 1f);
                            Debug.Log("Item Select");

                            menuMusicSectionC = true;
                            menuMusicSectionA = false;
                            menuMusicSectionB = false;
                            AudioManager.PostEvent("Play_ui_mm_sel_char_02", gameObject);
                            AudioManager.PostEvent("Play_ui_mm_sel_char_02", gameObject);
                        }
					}
				}
				// With two per side, the same confirm starts a 4-player setup; the music flags are
				// left as they are here.
				if (left == 2 && right == 2) //if team of 4
				{
					for (int i = 0; i < 4; i++) 
					{
						if (i == 0 && P1CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (i == 1 && P2CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (i == 2 && P3CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (i == 3 && P4CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (CM.GetXthDevice (i).GetKeyDown (ChambaraInput.InputType.Action1) && characterSelectTimer > 1.75f) 
						{
							InvertUI.gameObject.SetActive (false);
							AudioManager.PostEvent("Play_ui_mm_sel_char_03", gameObject);
							matchPlayerNum = 4;
							menuProgress = MenuState.setModifiers;
							p1PrevLocation = P1Marker;
							p2PrevLocation = P2Marker;
							p3PrevLocation = P3Marker;
							p4PrevLocation = P4Marker;

							SetControllerLerpTarget ();
							Curtain.localPosition = new Vector3 (0, 12f, 7.12f);
							StartCoroutine ("FinalCurtain", 1f);
						}
					}
				}
			

			//solo battle
				if (GM.mode == GameManager.GameMode.Endless)
				{
					// Endless single player: one player on a side confirms with Action1 from any
					// device, with no 1.75 s wait. The Endless branch of setModifiers then skips
					// the modifier screen.
					if ((left == 1 && right == 0) || (left == 0 && right == 1))
					{
						if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action1))
						{
							StartCoroutine ("waiter");

							AudioManager.PostEvent("Play_ui_mm_sel_char_03", gameObject);
							InvertUI.gameObject.SetActive (false);
							matchPlayerNum = 1;
							menuProgress = MenuState.setModifiers;
							p1PrevLocation = P1Marker;
							p2PrevLocation = P2Marker;
							p3PrevLocation = P3Marker;
							p4PrevLocation = P4Marker;

							SetControllerLerpTarget ();
							Curtain.localPosition = new Vector3 (0, 12f, 7.12f);
							StartCoroutine ("FinalCurtain", 1f);
                            Debug.Log("Item Select");

                            menuMusicSectionC = true;
                            menuMusicSectionA = false;
                            menuMusicSectionB = false;
                            AudioManager.PostEvent("Play_ui_mm_sel_char_02", gameObject);
                            AudioManager.PostEvent("Play_ui_mm_sel_char_02", gameObject);
                        }
					}
				}


				// Back returns to stage select with the from-character transition and a 1 s input
				// delay.
				if ( CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action2) || Input.GetKey(KeyCode.Escape))
				{
					StartCoroutine ("waiter");

					AudioManager.PostEvent ("Play_ui_mm_hallway", gameObject);
					tourReady = false;

					lastMenuProgress = menuProgress;
					menuProgress = MenuState.stage;
					stageSelectTimer = 0;

					// Endless built its playlist for the player, so it is emptied and all of
					// TourList's children are destroyed on the way back.
					if (GM.mode == GameManager.GameMode.Endless)
					{
						GM.tourStages.Clear();
						clearTourListModels();
					}
				}
			}
		}
		if (menuProgress == MenuState.startingGame)
		{
            // Clears the tutorial-on-start setting before any game is launched from this menu.
            GameSettings.TutorialOnStart.value = false;
			// Only instant play arrives here with lastMenuProgress main; the character-select path
			// arrives from stage or editList and skips this auto-setup.
			if (lastMenuProgress == MenuState.main)
			{
                // With fewer than 2 devices there is no match to build, so control returns to the
                // main menu with input open.
                if (deviceCount < 2)
                {
                    menuProgress = MenuState.main; //skip the color wheel

                    mainTitleActive = true;
                }
                else
                {
                    // Instant play queues one random stage with a random colour pair.
                    var pick = new Stage();
                    var stagePick = GM.RandomStagePick();
                    pick.name = stagePick.SceneName;
                    pick.colors = stagePick.GetRandomColorPick();
                    pick.flipped = stagePick.flipped;
                    pick.colorPickIndex = stagePick.GetColorIndex();
                    GM.tourStages.Add(pick);
                    // Two devices give a 2-player match. A coin flip puts device 0 on side 0 or 2
                    // and device 1 on the other, and slots 2 and 3 get 1, which means not playing.
                    if (deviceCount < 3)
                    {
                        GameSettings.PlayerCount.value = 2;

                        int coinflip = UnityEngine.Random.Range(0, 2);
                        GM.setControllersToPlayers(coinflip == 0 ? 0 : 2, coinflip == 0 ? 2 : 0,
                            1, 1, false, false, false, false);

                        GM.setUpUsernames();
                        GM.setPlayerIntoGame(CM.GetXthUsername(0), 0);
                        GM.setPlayerIntoGame(CM.GetXthUsername(1), 1);
                    }
                    if (deviceCount == 4)
                    {
                        GameSettings.PlayerCount.value = 4;
                        // Four devices: devices 0 and 1 each get a random side. If these match,
                        // devices 2 and 3 both take the other side. If they differ, device 2 is
                        // random and device 3 takes whichever side is then short. E.g. 0, 2, 0
                        // gives device 3 side 2, so every draw ends as two per side.
                        int coinflip1 = UnityEngine.Random.Range(0, 2);
                        coinflip1 = (coinflip1 == 0 ? 0 : 2);
                        int coinflip2 = UnityEngine.Random.Range(0, 2);
                        coinflip2 = (coinflip2 == 0 ? 0 : 2);

                        int coinflip3; int coinflip4;
                        if (coinflip1 == coinflip2) //double up it is
                        {
                            coinflip3 = (coinflip1 == 0 ? 2 : 0);
                            coinflip4 = coinflip3;
                        }
                        else
                        {
                            coinflip3 = UnityEngine.Random.Range(0, 2);
                            coinflip3 = (coinflip3 == 0 ? 0 : 2);
                            if (coinflip1 == coinflip2)
                            {
                                coinflip4 = coinflip3;
                            }
                            else if (coinflip1 == coinflip3)
                            {
                                coinflip4 = coinflip2;
                            }
                            else
                            {
                                coinflip4 = coinflip1;
                            }
                        }



                        GM.setControllersToPlayers(coinflip1, coinflip2,
                            coinflip3, coinflip4, false, false, false, false);

                        GM.setUpUsernames();
                        GM.setPlayerIntoGame(CM.GetXthUsername(0), 0);
                        GM.setPlayerIntoGame(CM.GetXthUsername(1), 1);
                        GM.setPlayerIntoGame(CM.GetXthUsername(2), 2);
                        GM.setPlayerIntoGame(CM.GetXthUsername(3), 3);
                    }

                    // Instant play starts at once and parks the menu; it does not wait for the
                    // curtain check below.
                    GM.StartTour();
                    menuProgress = MenuState.DEAD;
                }

            }

			// Curtain path for a match confirmed in character select: once moveCurtain is set, the
			// curtain eases toward y -0.15 at rate dt·4.
			Curtain.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
			if (moveCurtain)
			{
				Curtain.localPosition = Vector3.Lerp (Curtain.localPosition, new Vector3 (0, -0.15f, 7.12f), Time.deltaTime * 4);
				if (curtainFall)
				{
					curtainFall = false;
				}
			}

			// The match starts once the curtain has passed y -0.09, before it reaches its -0.15
			// target.
			if (Curtain.localPosition.y <= -0.09f)
			{
                GameSettings.PlayerCount.value = matchPlayerNum;

                // The enum values double as side codes here: left 0, middle 1, right 2.
                GM.setControllersToPlayers ((int)P1CharacterSelect, (int)P2CharacterSelect, (int)P3CharacterSelect, (int)P4CharacterSelect, 
					p1Inverted, p2Inverted, p3Inverted, p4Inverted);

				// Only players on a side get a game index, packed in P1 to P4 order. For example,
				// if only P2 and P4 joined, P2 becomes player 0 and P4 player 1; the modifiers
				// array is packed in the same order.
				int playerIndex = 0;
				GM.setUpUsernames ();
                if (P1CharacterSelect != BSelectPosition.middle && P1CharacterSelect != BSelectPosition.farRightTop
                    && P1CharacterSelect != BSelectPosition.farRightMid && P1CharacterSelect != BSelectPosition.farRightBottom)
                {
                    GM.setPlayerIntoGame(CM.GetXthUsername(0), playerIndex);
                    playerIndex++;
                }
                if (P2CharacterSelect != BSelectPosition.middle && P2CharacterSelect != BSelectPosition.farRightTop
                    && P2CharacterSelect != BSelectPosition.farRightMid && P2CharacterSelect != BSelectPosition.farRightBottom)
                {
                    GM.setPlayerIntoGame(CM.GetXthUsername(1), playerIndex);
                    playerIndex++;
                }
                if (P3CharacterSelect != BSelectPosition.middle && P3CharacterSelect != BSelectPosition.farRightTop
                    && P3CharacterSelect != BSelectPosition.farRightMid && P3CharacterSelect != BSelectPosition.farRightBottom)
                {
                    GM.setPlayerIntoGame(CM.GetXthUsername(2), playerIndex);
                    playerIndex++;
                }
                if (P4CharacterSelect != BSelectPosition.middle && P4CharacterSelect != BSelectPosition.farRightTop
                    && P4CharacterSelect != BSelectPosition.farRightMid && P4CharacterSelect != BSelectPosition.farRightBottom)
                {
                    GM.setPlayerIntoGame(CM.GetXthUsername(3), playerIndex);
                    playerIndex++;
                }

                // Before a tour starts, each "random_stage" placeholder is turned into a real
                // scene and colour pick.
                if (GM.isTour)
                {
					string prevStageName = string.Empty;
					for ( int i = 0; i < GM.tourStages.Count; i++ )
					{
						Stage stage = GM.tourStages [ i ];
						if (stage.name == "random_stage")
						{
							var randomStage = GM.RandomStagePick ();
                            // If a random pick repeats the previous random pick, it is drawn once
                            // more.
                            if (i > 0 && randomStage.SceneName == prevStageName) {
                                randomStage = GM.RandomStagePick();
                            }
							stage.name = randomStage.SceneName;
							stage.colors = randomStage.GetRandomColorPick ();
                            stage.colorPickIndex = randomStage.GetColorIndex();
							prevStageName = randomStage.SceneName;
						}
					}
                    GM.StartTour();
                }
                else
                {
                    // Non-tour matches load the stage GameManager already has queued.
                    GM.LoadStage();
                }

                menuProgress = MenuState.DEAD;

				AudioManager.PostEvent ("Play_ui_mm_game_start", gameObject);

			}
		}
		// Modifier setup outside Endless: markers glide to their screen targets, unused markers
		// and the ready board shrink, then the widgets replace the markers.
		if (menuProgress == MenuState.setModifiers && GM.mode != GameManager.GameMode.Endless)
		{
			P1Marker.position = Vector3.Lerp (P1Marker.position, P1MarkerTarget, Time.deltaTime * 6);
			P2Marker.position = Vector3.Lerp (P2Marker.position, P2MarkerTarget, Time.deltaTime * 6);
			P3Marker.position = Vector3.Lerp (P3Marker.position, P3MarkerTarget, Time.deltaTime * 6);
			P4Marker.position = Vector3.Lerp (P4Marker.position, P4MarkerTarget, Time.deltaTime * 6);
            // Slots left in the middle shrink to nothing, so their widgets later get zero scale.
            if (P1CharacterSelect == BSelectPosition.middle)
            {
                P1Marker.localScale = Vector3.Lerp(P1Marker.localScale, Vector3.zero, Time.deltaTime * 4);
            }
            if (P2CharacterSelect == BSelectPosition.middle)
            {
                P2Marker.localScale = Vector3.Lerp(P2Marker.localScale, Vector3.zero, Time.deltaTime * 4);
            }
            if (P3CharacterSelect == BSelectPosition.middle)
            {
                P3Marker.localScale = Vector3.Lerp(P3Marker.localScale, Vector3.zero, Time.deltaTime * 4);
            }
            if (P4CharacterSelect == BSelectPosition.middle)
            {
                P4Marker.localScale = Vector3.Lerp(P4Marker.localScale, Vector3.zero, Time.deltaTime * 4);
            }
            ReadyBackboard.transform.localScale = Vector3.Lerp(ReadyBackboard.transform.localScale, Vector3.zero, Time.deltaTime * 4);


            // Unused markers were given their own position as target, so they pass this check at
            // once; only joined markers need to arrive.
            if (Vector3.Distance (P1Marker.position, P1MarkerTarget) < 0.01f &&
				Vector3.Distance (P2Marker.position, P2MarkerTarget) < 0.01f &&
				Vector3.Distance (P3Marker.position, P3MarkerTarget) < 0.01f &&
				Vector3.Distance (P4Marker.position, P4MarkerTarget) < 0.01f) {

				// First frame after arrival: widgets are created or shown, linked to CM and player
				// IDs, placed over the markers, and the markers are hidden.
				if (!modsUIActive)
				{
					// The first visit instantiates all four widgets, joined or not. Later visits
					// reactivate only the joined players' widgets, because leaving hid all four.
					if (p1Mods == null) {
						p1Mods = Instantiate (ModifiersUI);
					} else if (P1CharacterSelect != BSelectPosition.middle) {
						p1Mods.SetActive (true);
					}
					if (p2Mods == null) {
						p2Mods = Instantiate (ModifiersUI);
					} else if (P2CharacterSelect != BSelectPosition.middle) {
						p2Mods.SetActive (true);
					}
					if (p3Mods == null) {
						p3Mods = Instantiate (ModifiersUI);
					} else if (P3CharacterSelect != BSelectPosition.middle) {
						p3Mods.SetActive (true);
					}
					if (p4Mods == null) {
						p4Mods = Instantiate (ModifiersUI);
					} else if (P4CharacterSelect != BSelectPosition.middle) {
						p4Mods.SetActive (true);
					}

					// Every widget gets CM and a player ID looked up from the username in its
					// slot.
					p1Mods.GetComponent<ModifiersUIWidget> ().CM = CM;
					p2Mods.GetComponent<ModifiersUIWidget> ().CM = CM;
					p3Mods.GetComponent<ModifiersUIWidget> ().CM = CM;
					p4Mods.GetComponent<ModifiersUIWidget> ().CM = CM;

                    p1Mods.GetComponent<ModifiersUIWidget>().playerID = CM.GetIDByUsername (CM.GetXthUsername (0));
                    p2Mods.GetComponent<ModifiersUIWidget>().playerID = CM.GetIDByUsername(CM.GetXthUsername(1));
                    p3Mods.GetComponent<ModifiersUIWidget>().playerID = CM.GetIDByUsername(CM.GetXthUsername(2));
                    p4Mods.GetComponent<ModifiersUIWidget>().playerID = CM.GetIDByUsername(CM.GetXthUsername(3));

                    p1Mods.GetComponent<ModifiersUIWidget>().forceOut = false;
					p2Mods.GetComponent<ModifiersUIWidget>().forceOut = false;
					p3Mods.GetComponent<ModifiersUIWidget>().forceOut = false;
					p4Mods.GetComponent<ModifiersUIWidget>().forceOut = false;


                    p1Mods.transform.position = P1Marker.position;
					p2Mods.transform.position = P2Marker.position;
					p3Mods.transform.position = P3Marker.position;
					p4Mods.transform.position = P4Marker.position;

					// For 1 or 2 players a widget copies its marker's world scale, and a marker
					// shrunk below 0.01 gives zero scale so unused widgets stay invisible. For 4
					// players widgets are 0.6 of marker scale so four fit on screen.
					if (matchPlayerNum == 2 || matchPlayerNum == 1)
					{
						p1Mods.transform.localScale = P1Marker.lossyScale.magnitude < 0.01f ? Vector3.zero : P1Marker.lossyScale;
						p2Mods.transform.localScale = P2Marker.lossyScale.magnitude < 0.01f ? Vector3.zero : P2Marker.lossyScale;
						p3Mods.transform.localScale = P3Marker.lossyScale.magnitude < 0.01f ? Vector3.zero : P3Marker.lossyScale;
						p4Mods.transform.localScale = P4Marker.lossyScale.magnitude < 0.01f ? Vector3.zero : P4Marker.lossyScale;
					} 
					else
					{
						p1Mods.transform.localScale = P1Marker.lossyScale * 0.6f;
						p2Mods.transform.localScale = P2Marker.lossyScale * 0.6f;
						p3Mods.transform.localScale = P3Marker.lossyScale * 0.6f;
						p4Mods.transform.localScale = P4Marker.lossyScale * 0.6f;
					}
					modsUIActive = true;

					// Markers are hidden while the widgets are up; leaving the modifier screen
					// shows them again.
					P1Marker.gameObject.SetActive (false);
					P2Marker.gameObject.SetActive (false);
					P3Marker.gameObject.SetActive (false);
					P4Marker.gameObject.SetActive (false);

				} 
				else
				{
					// Every frame after setup: back handling, ready colouring, widget updates and
					// counting of ready players.
					int modCount = 0;
					ReadyUI.gameObject.SetActive (true);
					for (int i = 0; i < 4; i++)
					{
						GameObject modThisOne = null;
						if (i == 0)
						{
							modThisOne = p1Mods;
						} 
						else if (i == 1)
						{
							modThisOne = p2Mods;
						} 
						else if (i == 2)
						{
							modThisOne = p3Mods;
						} 
						else if (i == 3)
						{
							modThisOne = p4Mods;
						}
						// Skips widgets that do not exist, middle slots and slots with no device,
						// so only joined players are updated or counted.
						if (modThisOne == null)
							continue;

						if (i == 0 && P1CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (i == 1 && P2CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (i == 2 && P3CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (i == 3 && P4CharacterSelect == BSelectPosition.middle)
						{
							continue;
						}
						if (CM.GetDeviceByStickID (i) == null) {
							continue;
						}

						// Back from a player who is not ready, or a widget asking to be forced
						// out, returns everyone to character select. Widgets are hidden and reset
						// to not ready, and markers are shown again.
						if (CM.GetDeviceByStickID (i).GetKeyDown (ChambaraInput.InputType.Action2) || modThisOne.GetComponent<ModifiersUIWidget>().forceOut)//DOWN
						{
							if (!modThisOne.GetComponent<ModifiersUIWidget>().isReady || modThisOne.GetComponent<ModifiersUIWidget>().forceOut) //DOWN
							{
								P1Marker.gameObject.SetActive (true);
								P2Marker.gameObject.SetActive (true);
								P3Marker.gameObject.SetActive (true);
								P4Marker.gameObject.SetActive (true);

								P1Marker.position = p1PrevLocation.position;
								P2Marker.position = p2PrevLocation.position;
								P3Marker.position = p3PrevLocation.position;
								P4Marker.position = p4PrevLocation.position;

								P1Marker.localScale = p1PrevLocation.localScale;
								P2Marker.localScale = p2PrevLocation.localScale;
								P3Marker.localScale = p3PrevLocation.localScale;
								P4Marker.localScale = p4PrevLocation.localScale;

								p1Mods.SetActive (false);
								p2Mods.SetActive (false);
								p3Mods.SetActive (false);
								p4Mods.SetActive (false);

								p1Mods.GetComponent<ModifiersUIWidget> ().isReady = false;
								p2Mods.GetComponent<ModifiersUIWidget> ().isReady = false;
								p3Mods.GetComponent<ModifiersUIWidget> ().isReady = false;
								p4Mods.GetComponent<ModifiersUIWidget> ().isReady = false;

								menuProgress = MenuState.character;
								modsUIActive = false;
							}
						} 



						// Ready widgets tint every renderer without the "ModifiersUI" tag to
						// TitleMat3, and others to TitleMat2; ready ones are counted.
						if (modThisOne.GetComponent<ModifiersUIWidget>().isReady)
						{
							MeshRenderer[] boxMats = modThisOne.GetComponentsInChildren<MeshRenderer> ();
							foreach (MeshRenderer m in boxMats)
							{
								if (!m.CompareTag ("ModifiersUI"))
								{
									m.materials [0].color = TitleMat3.color;
								}
							}
							modCount++;
						} 
						else
						{
							MeshRenderer[] boxMats = modThisOne.GetComponentsInChildren<MeshRenderer> ();
							foreach (MeshRenderer m in boxMats)
							{
								if (!m.CompareTag ("ModifiersUI"))
								{
									m.materials [0].color = TitleMat2.color;
								}
							}
						} 
						// The widget's own per-frame logic runs only from this loop, so it pauses
						// whenever this state is left.
						modThisOne.GetComponent<ModifiersUIWidget> ().WidgetUpdate ();

					}

					// Moves on when every joined player is ready, e.g. matchPlayerNum 2 needs 2
					// ready widgets. The curtain then drops once FinalCurtain has set moveCurtain.
					if (modCount == matchPlayerNum)
					{
						menuProgress = MenuState.startingGame;
						// A fresh array each time; slots past the number of joined players stay
						// null.
						modifiers = new Modifier[4];
						int modNum = 0;
						if (P1CharacterSelect == BSelectPosition.left || P1CharacterSelect == BSelectPosition.right)
						{
							modifiers[modNum] = p1Mods.GetComponent<ModifiersUIWidget> ().getMod ();
							modNum++;
						}
						if (P2CharacterSelect == BSelectPosition.left || P2CharacterSelect == BSelectPosition.right)
						{
							modifiers [modNum] = p2Mods.GetComponent<ModifiersUIWidget> ().getMod ();
							modNum++;
						}
						if (P3CharacterSelect == BSelectPosition.left || P3CharacterSelect == BSelectPosition.right)
						{
							modifiers[modNum] = p3Mods.GetComponent<ModifiersUIWidget> ().getMod ();
							modNum++;
						}
						if (P4CharacterSelect == BSelectPosition.left || P4CharacterSelect == BSelectPosition.right)
						{
							modifiers[modNum] = p4Mods.GetComponent<ModifiersUIWidget> ().getMod ();
							modNum++;
						}
						// GameManager receives the modifiers in the same packed player order used
						// for setPlayerIntoGame.
						GM.AssignModifiers (modifiers);
					}
				}
			}
		}
		// Endless has no modifier screen, so the curtain starts falling at once and startingGame
		// takes over.
		if (menuProgress == MenuState.setModifiers && GM.mode == GameManager.GameMode.Endless)
		{
			menuProgress = MenuState.startingGame;
			moveCurtain = true;
			curtainFall = true;
		}

		// Settings room, reached from main or stage select. The navigation controller takes input
		// once the camera has arrived.
		if (menuProgress == MenuState.settings) 
		{
			settingsTimer += Time.deltaTime;

			// From main: dolly to the doors for 1 s, close them after 0.75 s, turn into the
			// hallway between 1.35 s and 2 s, then travel to the settings pose and 55-degree FOV.
			if (lastMenuProgress == MenuState.main) {
				if (settingsTimer <= 1) {
					transform.position = Vector3.Lerp(transform.position, new Vector3(0, 3.5f, 11), Time.deltaTime * 8);
				}
				if (settingsTimer > 0.75f) {
					SlidingDoorL.position = Vector3.Lerp(SlidingDoorL.position, slidingDoorLClosed, Time.deltaTime * 10);
					SlidingDoorR.position = Vector3.Lerp(SlidingDoorR.position, slidingDoorRClosed, Time.deltaTime * 10);
				}

				if (settingsTimer > 1.35f && settingsTimer < 2f) {
					StartCoroutine("waiter");
					if (playSwishOnce)
					{
						AudioManager.PostEvent ("Play_ui_mm_hallway_delay", gameObject);
						playSwishOnce = false;
					}
					transform.position = Vector3.Lerp(transform.position, midToSettingsPos, Time.deltaTime * 4);
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(settingsRot), Time.deltaTime * 4);
				}
				if (settingsTimer > 2) {
					transform.position = Vector3.Lerp(transform.position, settingsPos, Time.deltaTime * 4);
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, settingsFOV, Time.deltaTime * 4);
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(settingsRot), Time.deltaTime * 4);
				} 
					
				// Tiles leave the screen, with the Settings tile flying up and spinning.
				ButtonPlay.localPosition = Vector3.Lerp (ButtonPlay.localPosition, defaultPlayTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				ButtonInstant.localPosition = Vector3.Lerp (ButtonInstant.localPosition, defaultInstantTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				ButtonSettings.localPosition = Vector3.Lerp (ButtonSettings.localPosition, defaultSettingsTilePosition + new Vector3 (0, 9, 0), Time.deltaTime * 1.5f);
				ButtonTutorial.localPosition = Vector3.Lerp (ButtonTutorial.localPosition, defaultTutorialTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				ButtonCredits.localPosition = Vector3.Lerp (ButtonCredits.localPosition, defaultCreditsTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				ButtonQuit.localPosition = Vector3.Lerp (ButtonQuit.localPosition, defaultQuitTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
				ButtonSettings.Rotate (new Vector3 (0, Time.deltaTime * 1500, 0));

				LogoFront.localPosition = Vector3.Lerp (LogoFront.localPosition, new Vector3 (0, 4, 5), Time.deltaTime * 10);
			}

			// From stage select: along the hallway for 0.8 s, then on to the settings pose.
			if (lastMenuProgress == MenuState.stage)
			{
				if (settingsTimer <= 0.8f)
				{
					transform.position = Vector3.Lerp (transform.position, midToSettingsPos, Time.deltaTime * 4);
					transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler(settingsRot), Time.deltaTime * 4);
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, settingsFOV, Time.deltaTime * 4);
					LogoFront.localPosition = Vector3.Lerp (LogoFront.localPosition, new Vector3 (0, 4, 5), Time.deltaTime * 10);
				} 
				
				if (settingsTimer > 0.8f)
				{
					transform.position = Vector3.Lerp (transform.position, settingsPos, Time.deltaTime * 4);
					transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler(settingsRot), Time.deltaTime * 4);
				}
			}

			// After 3 s the navigation takes input and can leave the room.
			if (settingsTimer > 3)
			{
				playSwishOnce = true;
				if (!settingsNavigation.active) 
				{
					settingsNavigation.Activate();
				}

				// Action3 leaves for stage select, rebuilding the stage list from whatever
				// settings changed.
				if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action3) && settingsCanExit)
				{
					StartCoroutine("waiter");
					AudioManager.PostEvent ("Play_ui_mm_hallway", gameObject);
                    settingsNavigation.Deactivate();
					GM.PopulateStageList(levelList);
					lastMenuProgress = menuProgress;
					menuProgress = MenuState.stage;
					stageSelectTimer = 0;
				}

				// Action2 returns to where the player came from. Going back to main also empties
				// the playlist, as backing out of stage select does.
				if (CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action2) && settingsCanExit)
				{
					AudioManager.PostEvent ("Play_ui_mm_hallway", gameObject);
					StartCoroutine("waiter");
                    menuMusicSectionB = true;
                    menuMusicSectionA = false;
                    menuMusicSectionC = false;
                    AudioManager.PostEvent ("Play_ui_mm_door_slide_out", gameObject);
					if (lastMenuProgress == MenuState.main)
					{
						while (GM.tourStages.Count != 0)
						{
							int removeIndex = GM.tourStages.Count - 1;
							Stage removeStage = GM.tourStages [removeIndex];

							Destroy (removeStage.model);

							GM.tourStages.RemoveAt (removeIndex);
						}

                        settingsNavigation.Deactivate();
                        GM.PopulateStageList(levelList);
						lastMenuProgress = menuProgress;
						menuProgress = MenuState.main;
						titleTimer = 0;
					} 
					else
					{
                        StartCoroutine("waiter");
                        settingsNavigation.Deactivate();
                        GM.PopulateStageList(levelList);
						lastMenuProgress = menuProgress;
						menuProgress = MenuState.stage;
						stageSelectTimer = 0;
					} 
				}
                // Read last, so the exit checks on the next frame use this frame's navigation
                // state.
                settingsCanExit = settingsNavigation.canExit();
            }
		}

		//INSTANT PLAY GAME
		if (menuProgress == MenuState.instant)
		{
			// Instant play: tiles leave with the Instant tile spinning upward. After 0.5 s the
			// curtain falls, and once it passes y -0.08 startingGame runs the instant auto-setup.
			quitTimer += Time.deltaTime;

			ButtonPlay.localPosition = Vector3.Lerp (ButtonPlay.localPosition, defaultPlayTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
			ButtonInstant.localPosition = Vector3.Lerp (ButtonInstant.localPosition, defaultInstantTilePosition + new Vector3 (0, 9, 0), Time.deltaTime * 1.5f);
			ButtonSettings.localPosition = Vector3.Lerp (ButtonSettings.localPosition, defaultSettingsTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
			ButtonTutorial.localPosition = Vector3.Lerp (ButtonTutorial.localPosition, defaultTutorialTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
			ButtonCredits.localPosition = Vector3.Lerp (ButtonCredits.localPosition, defaultCreditsTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
			ButtonQuit.localPosition = Vector3.Lerp (ButtonQuit.localPosition, defaultQuitTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);

			ButtonInstant.Rotate (new Vector3 (0, Time.deltaTime * 1500, 0));


			// The curtain targets y -0.1, so the -0.08 threshold is crossed shortly before it
			// settles.
			if (quitTimer >= 0.5f)
			{
				Curtain.localPosition = Vector3.Lerp (Curtain.localPosition, new Vector3 (0, -0.1f, 4), Time.deltaTime * 4);

				if (Curtain.localPosition.y <= -0.08f)
				{
					// Instant matches are not tours; lastMenuProgress is still main from the tile
					// press, which makes startingGame take its auto-setup branch.
					GM.isTour = false;

					menuProgress = MenuState.startingGame;
				}
			}
		}

		// One-frame replay loader: it finishes in a single Update and parks the menu in DEAD.
		if (menuProgress == MenuState.loadRandom) 
		{
			GameManager.SessionMode modeReturned = GM.seshMode;
            // Starts from the stage and colour index stored by the last game.
            stageSelectOffset = GM.lastStageIndex;
			fromGameColorPick = GM.lastColorIndex;
			StagePickScript pick = levelList [stageSelectOffset].GetComponent<StagePickScript> ();

			// The two random session modes replace the stored stage with a random one;
			// SingleSelect keeps it.
			if (modeReturned == GameManager.SessionMode.RandomAll || modeReturned == GameManager.SessionMode.RandomBW) 
			{
				pick = GM.RandomStagePick();
			} 

			GM.queuedLevel = pick.SceneName;

			ColorPair col;
			// RandomAll and SingleSelect choose a random colour pair; RandomBW uses colour pick 0
			// of its stage.
			if (modeReturned == GameManager.SessionMode.RandomAll || modeReturned == GameManager.SessionMode.SingleSelect) {
				col = pick.GetRandomColorPick ();
			} else {		
				col = pick.GetColorPick (0);
			}
			// Match colours go straight to the ColorSwitcher on GameManager's object, because the
			// menu's own colour handling is skipped on this path.
			GM.gameObject.GetComponent<ColorSwitcher> ().SetMatchColors (
                col._dark, col._light, col._third);

            // Stores the menu index with the picked stage's colour index, so the next return from
            // game starts from it.
            GM.SetLastStageAndColor(stageSelectOffset, pick.GetColorIndex());
            GM.isTour = false;

            GM.queuedLevel = pick.SceneName;

            GM.LoadStage();
            menuProgress = MenuState.DEAD;

            menuMusicStopAll = true;
            Debug.Log("Stop 3");
        }

		// Credits: tiles leave with the Credits tile spinning upward. After 0.5 s the curtain
		// falls, and at y -0.08 the credits scene loads.
		if (menuProgress == MenuState.credits)
		{
			curtainTimer += Time.deltaTime;

			ButtonPlay.localPosition = Vector3.Lerp (ButtonPlay.localPosition, defaultPlayTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
			ButtonInstant.localPosition = Vector3.Lerp (ButtonInstant.localPosition, defaultInstantTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
			ButtonSettings.localPosition = Vector3.Lerp (ButtonSettings.localPosition, defaultSettingsTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
			ButtonTutorial.localPosition = Vector3.Lerp (ButtonTutorial.localPosition, defaultTutorialTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
			ButtonQuit.localPosition = Vector3.Lerp (ButtonQuit.localPosition, defaultQuitTilePosition + new Vector3 (0, -3, 0), Time.deltaTime * 1.5f);
			ButtonCredits.localPosition = Vector3.Lerp (ButtonCredits.localPosition,
				defaultTutorialTilePosition + new Vector3 (0, 9, 0), Time.deltaTime * 1.5f);


			ButtonCredits.Rotate (new Vector3 (0, Time.deltaTime * 1500, 0));

			if (curtainTimer >= 0.5f)
			{
				Curtain.localPosition = Vector3.Lerp (Curtain.localPosition, new Vector3 (0, -0.1f, 4), Time.deltaTime * 4);

				if (Curtain.localPosition.y <= -0.08f)
				{
					LoadCredits ();
				}
			}
		}


		// Stored last, so the next frame's hot-plug check compares against this frame's device
		// count.
		lastDevicesCount = CM.numDevices;
	}

	/// <summary>
	/// Colours the logo sprites from the title materials: LogoFront and LogoBar take TitleMat2,
	/// LogoBack takes TitleMat1. Both named parts must be direct children of LogoFront.
	/// </summary>
	void ReColor()
	{
		LogoFront.GetComponent<SpriteRenderer>().color = TitleMat2.color;
		LogoFront.FindChild ("LogoBack").GetComponent<SpriteRenderer>().color = TitleMat1.color;
		LogoFront.FindChild ("LogoBar").GetComponent<SpriteRenderer>().color = TitleMat2.color;
	}





	/// <summary>
	/// Punches the scale of the decal named "ControllerDecal" plus the number, by 0.35 on x and z
	/// over 0.5 s, with iTween. Numbers other than 1 to 4 do nothing.
	/// </summary>
	void BounceControllerDecal(int number)
	{
		if (number == 1)
		{
			iTween.PunchScale (GameObject.Find ("ControllerDecal1"),
				iTween.Hash (
					"x", 0.35,
					"z", 0.35,
					"time", 0.5
				));
		}
		if (number == 2)
		{
			iTween.PunchScale (GameObject.Find ("ControllerDecal2"),
				iTween.Hash (
					"x", 0.35,
					"z", 0.35,
					"time", 0.5
				));
		}
		if (number == 3)
		{
			iTween.PunchScale (GameObject.Find ("ControllerDecal3"),
				iTween.Hash (
					"x", 0.35,
					"z", 0.35,
					"time", 0.5
				));
		}
		if (number == 4)
		{
			iTween.PunchScale (GameObject.Find ("ControllerDecal4"),
				iTween.Hash (
					"x", 0.35,
					"z", 0.35,
					"time", 0.5
				));
		}
	}


	/// <summary>
	/// Gives each connected slot's marker a model based on its device's reported name. Names are
	/// matched exactly, and unknown names fall back to the same model as the first group.
	/// </summary>
	void CheckSetControllerImage ()
	{
		UpdatePlayerMarkers ();

		//Go through assigns
		var playerAssigns = new[] { P1Marker, P2Marker, P3Marker, P4Marker };

		// Visits at most 4 slots and no more than the number of connected devices; a stick ID
		// without a device is skipped.
		for (var i = 0; i < Mathf.Min(4, CM.numDevices); i++)
		{	
			var pMarker = playerAssigns [i];
			var data = CM.GetDeviceByStickID(i);

			if (data == null)
				continue;
			
			switch (data.Name)
			{
			case "XBox 360 Controller":
			case "Xbox One Controller":
			case "Xbox 360 Controller":
			case "Xbox 360 Controller (XInput)":
				pMarker.GetComponent<ControllerMarker> ().UpdateModel (ControllerMarker.MarkerModel.Xbox, TitleMat3.color, Color.black);
				break;
			case "Playstation 4 Controller":
			case "Playstation 3 Controller":
			case "Playstation 2 Controller":
				pMarker.GetComponent<ControllerMarker> ().UpdateModel (ControllerMarker.MarkerModel.PS, TitleMat3.color, Color.black);
				break;
			case "Mouse/Keyboard":
			case "Keyboard/Mouse":
				pMarker.GetComponent<ControllerMarker> ().UpdateModel (ControllerMarker.MarkerModel.Key, TitleMat3.color, Color.black);
				break;
			default:
				pMarker.GetComponent<ControllerMarker> ().UpdateModel (ControllerMarker.MarkerModel.Xbox, TitleMat3.color, Color.black);
				break;
			}
		}
	}

	/// <summary>
	/// Works out where each joined marker goes when the modifier screen opens. Rotations are reset
	/// so markers arrive upright.
	/// </summary>
	void SetControllerLerpTarget()
	{
		P1Marker.rotation = Quaternion.identity;
		P2Marker.rotation = Quaternion.identity;
		P3Marker.rotation = Quaternion.identity;
		P4Marker.rotation = Quaternion.identity;

		// For 1 or 2 players each side has one marker, which goes to the middle height. In a
		// 4-player match the first player on a side in P1 to P4 order takes the top spot and the
		// next the bottom, e.g. P1 left and P3 left gives P1 top, P3 bottom.
		if (P1CharacterSelect == BSelectPosition.left)
		{
			if (matchPlayerNum <= 2)
			{
				P1MarkerTarget = toLeftMidScreenPos;
			}
			else
			{
				P1MarkerTarget = toLeftTopScreenPos;
			}
		} 
		else if (P1CharacterSelect == BSelectPosition.right)
		{
			if (matchPlayerNum <= 2)
			{
				P1MarkerTarget = toRightMidScreenPos;
			}
			else
			{
				P1MarkerTarget = toRightTopScreenPos;
			}
		} 
		else
		{
			P1MarkerTarget = P1Marker.position;
		}
		// P2 goes to the bottom spot only if P1 is already on the same side.
		if (P2CharacterSelect == BSelectPosition.left)
		{
			if (matchPlayerNum <= 2)
			{
				P2MarkerTarget = toLeftMidScreenPos;
			}
			else if (P1CharacterSelect == BSelectPosition.left)
			{
				P2MarkerTarget = toLeftBotScreenPos;
			} 
			else
			{
				P2MarkerTarget = toLeftTopScreenPos;
			}
		} 
		else if (P2CharacterSelect == BSelectPosition.right)
		{
			if (matchPlayerNum <= 2)
			{
				P2MarkerTarget = toRightMidScreenPos;
			}
			else if (P1CharacterSelect == BSelectPosition.right)
			{
				P2MarkerTarget = toRightBotScreenPos;
			} 
			else
			{
				P2MarkerTarget = toRightTopScreenPos;
			}
		} 
		else
		{
			P2MarkerTarget = P2Marker.position;
		}
		// P3 goes to the bottom if P1 or P2 took the top of its side.
		if (P3CharacterSelect == BSelectPosition.left)
		{
			if (matchPlayerNum <= 2)
			{
				P3MarkerTarget = toLeftMidScreenPos;
			}
			else if (P1CharacterSelect == BSelectPosition.left || P2CharacterSelect == BSelectPosition.left)
			{
				P3MarkerTarget = toLeftBotScreenPos;
			} 
			else
			{
				P3MarkerTarget = toLeftTopScreenPos;
			}
		} 
		else if (P3CharacterSelect == BSelectPosition.right)
		{
			if (matchPlayerNum <= 2)
			{
				P3MarkerTarget = toRightMidScreenPos;
			}
			else if (P1CharacterSelect == BSelectPosition.right || P2CharacterSelect == BSelectPosition.right)
			{
				P3MarkerTarget = toRightBotScreenPos;
			} 
			else
			{
				P3MarkerTarget = toRightTopScreenPos;
			}
		} 
		else
		{
			P3MarkerTarget = P3Marker.position;
		}
		// P4 follows the same rule against P1 to P3; a middle slot keeps its current position as
		// its target.
		if (P4CharacterSelect == BSelectPosition.left)
		{
			if (matchPlayerNum <= 2)
			{
				P4MarkerTarget = toLeftMidScreenPos;
			}
			else if (P1CharacterSelect == BSelectPosition.left 
				|| P2CharacterSelect == BSelectPosition.left || P3CharacterSelect == BSelectPosition.left)
			{
				P4MarkerTarget = toLeftBotScreenPos;
			} 
			else
			{
				P4MarkerTarget = toLeftTopScreenPos;
			}
		} 
		else if (P4CharacterSelect == BSelectPosition.right)
		{
			if (matchPlayerNum <= 2)
			{
				P4MarkerTarget = toRightMidScreenPos;
			}
			else if (P1CharacterSelect == BSelectPosition.right 
				|| P2CharacterSelect == BSelectPosition.right || P3CharacterSelect == BSelectPosition.right)
			{
				P4MarkerTarget = toRightBotScreenPos;
			} 
			else
			{
				P4MarkerTarget = toRightTopScreenPos;
			}
		} 
		else
		{
			P4MarkerTarget = P4Marker.position;
		}


	}

    IEnumerator waiter()
    {
        yield return new WaitForSeconds(0.3f);
    }
    /// <summary>
    /// Waits 0.01 s before posting the door-slide sound, so it plays just after the frame of the
    /// press.
    /// </summary>
    IEnumerator playSfx()
    {
        yield return new WaitForSeconds(0.01f);
        AudioManager.PostEvent("Play_ui_mm_select_door_slide", gameObject);
    }
    /// <summary>
    /// Started by name when the guide appears; posts the two refusal sounds after the same short
    /// delay.
    /// </summary>
    IEnumerator playSfxUnavailable()
    {
        yield return new WaitForSeconds(0.01f);
        AudioManager.PostEvent("Play_ui_mm_unavailable", gameObject);
        AudioManager.PostEvent("Play_ui_mm_settings_back", gameObject);
    }
    /// <summary>
    /// Started by name with 1 s after a character-select confirm; setting moveCurtain is what lets
    /// startingGame lower the curtain.
    /// </summary>
    IEnumerator FinalCurtain(float time)
    {
        yield return new WaitForSeconds(time);
        moveCurtain = true;
    }
    /// <summary>
    /// Raises the static flag so a later menu can tell the music has already played once, and stops
    /// all menu music.
    /// </summary>
    void OnDisable()
    {
        menuMusic2ndTime = true;
        menuMusicStopAll = true;
        AudioManager.PostEvent("Stop_mx_mm_all", gameObject);
        Debug.Log("Stop 4");
    }

    /// <summary>
    /// Clears the selected flag of the playlist entry at tourStageSelectOffset, so callers must
    /// call it before changing the index.
    /// </summary>
    void resetTourList(Transform t)
    {
        //RESET
        GM.tourStages[tourStageSelectOffset].model.GetComponent<StagePickScript>().selected = false;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame in Unity, so destroying children while iterating
    /// the transform does not disturb the loop.
    /// </summary>
    void clearTourListModels()
    {
        foreach (Transform child in TourList.transform)
        {
            Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// Queues the credits scene as a non-tour load and parks the menu so no further state logic
    /// runs.
    /// </summary>
    void LoadCredits()
    {
        GM.isTour = false;
        GM.queuedLevel = "GameCredits";
        GM.LoadStage();
        menuProgress = MenuState.DEAD;
    }

    /// <summary>
    /// Clears the static event so its handlers do not survive into the next time the scene loads.
    /// </summary>
    void OnDestroy()
    {
        onTutorialSelect = null;
    }
}
