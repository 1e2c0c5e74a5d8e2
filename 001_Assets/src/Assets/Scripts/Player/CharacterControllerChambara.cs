/*
 * Runs one player's first-person character in a Unity match. Each frame it reads a game pad, moves
 * the Rigidbody (walking, coyote-time and slope jumps, wall jumps, dashes), drives sword slashes
 * and the aimed shuriken throw, and settles hits against scarecrows, props and other players.
 * Awake gives each instance the next ID from a static counter and sets up references, team colours
 * and split-screen cameras in a fixed order; Start then fetches singletons. Update runs the
 * movement steps only while there is a device, the player is alive, canMove is set, and the game
 * is neither paused nor in slow motion. Clash, death, final-hit and fade-in handling run every
 * frame. During a hit one controller calls Kill, Clash and EndSlash on another, and the two share
 * knockback directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BelvaNo.Configuration;
using BelvaNo.Player;

using Modifiers;

using Settings;

using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// One instance per player. Through IPlayerInfo it exposes its state to other code, and during
/// combat it reaches other players' controllers directly through
/// PlayerManager.Instance.playerObjects.
/// </summary>
public class CharacterControllerChambara
    : MonoBehaviour, IPlayerInfo
{
    private enum PlayerState
    {
        MatchStart,
        NoInputDevice,
        Default,
        Ghost,
        Paused
    }

    /// <summary>
    /// Shared by all instances. The first InitializeValues call fills it from every object tagged
    /// "Respawn". StartRespawn removes entries from it, and OnDestroy sets it back to null so the
    /// next load rebuilds it.
    /// </summary>
    private static List<Transform> spawnTransforms = null;
    /// <summary>
    /// The next player ID to hand out. Awake reads it and then increments it, so instances get 0,
    /// 1, 2, ... in the order their Awake runs. Any OnDestroy sets it back to 0.
    /// </summary>
    private static int CurrentID = 0;

    #region Publicly Editable Values
    [SerializeField]
    public GameObject sherukinUIArm; // total arm model including sherukin model

    [SerializeField]
    public GameObject sherukinUIModel; // arm model

    [SerializeField]
    public GameObject UICam;

    [SerializeField]
    public Transform originalSherukinUITransform;
    [SerializeField]
    public Transform noSherukinTransform;

    [SerializeField]
    private Transform aimSherukinUITransform;

    [SerializeField]
    private Transform sherukinFollowThroughTransform;

    [SerializeField]
    private Transform sword_highlighter;

    /// <summary>
    /// Added to the base dash speed of 25 in UpdateCharacterVelocity, so the default of 0 gives
    /// dashes of 25 units per second.
    /// </summary>
    [SerializeField]
    private float dashSpeedBuff = 0f;

    /// <summary>
    /// Added to walkSpeed for grounded movement: with the normal walkSpeed of 9 this gives 13 units
    /// per second at full stick.
    /// </summary>
    [SerializeField]
    private float walkSpeedBuff = 4f;

    /// <summary>
    /// Added to the base jump impulse of 20, giving 25 by default. Aiming a shuriken or being
    /// snared lowers it to 3, and the dash cooldown ending restores it to 5.
    /// </summary>
    [SerializeField]
    private float jumpBuff = 5f;

    /// <summary>
    /// Added to the upward wall-jump speed of 17, so the default wall jump leaves the wall at 25
    /// units per second upward.
    /// </summary>
    [SerializeField]
    private float walljumpHeightBuff = 8f;

    /// <summary>
    /// Start sets this to 0.26. Ensnare passes it to StopDashing as the starting cooldown, so at
    /// 0.25 per second the snare lasts (1 - 0.26) / 0.25 = 2.96 seconds.
    /// </summary>
    [SerializeField]
    private float snareStrength;

    /// <summary>
    /// A dash can only be ended by releasing the trigger once dashTimer passes this value. It is
    /// also the lower bound in both cooldown formulas.
    /// </summary>
    [SerializeField]
    private float minDashTime = 0.25f;

    /// <summary>
    /// A dash stops on its own once dashTimer exceeds this, and then a slash starts if none has
    /// happened yet. It also scales the cooldown formulas and the sword highlight.
    /// </summary>
    [SerializeField]
    private float maxDashTime = 0.7f;

    /// <summary>
    /// Velocity state of the squash-body spring in UpdateSquish. Landings, slashes, wall jumps and
    /// EndSlash write to it directly to kick the body's scale.
    /// </summary>
    [SerializeField]
    private float springVelocity = 0f;

    /// <summary>
    /// Seconds the shuriken arm takes to lerp from its rest pose to its aim pose while the left
    /// bumper is held. It also sets how long the arm takes to lower after a throw.
    /// </summary>
    [SerializeField]
    private double sherukinLoadLerpTimerMax = 0.7;

    /// <summary>
    /// Seconds of the throw follow-through lerp. The shuriken is actually thrown once half of this
    /// time has passed.
    /// </summary>
    [SerializeField]
    private float sherukinReleaseLerpTimerMax = .1f;

    [SerializeField]
    private int mockPlayerID;
    #endregion

    #region Publically Editable Toggles
    [SerializeField]
    public bool needsNewSherukin = false;

    /// <summary>
    /// True while the left bumper holds the shuriken in aim. LowerShurikenArm stops early as soon
    /// as this becomes true again.
    /// </summary>
    [SerializeField]
    public bool sherukinHeld = false;

    [SerializeField]
    private bool endTest;

    [SerializeField]
    private bool holdForward = false;

    /// <summary>
    /// Set from StopDashing's isSnared argument and cleared when the dash cooldown reaches 1. While
    /// set, it blocks shuriken aiming, short slashes and eyelid control.
    /// </summary>
    [SerializeField]
    private bool snared = false;

    /// <summary>
    /// Set by CancelShuriken so that keeping the bumper held after a cancel does not start aiming
    /// again. It is cleared only on a fresh bumper press (leftBumper_down).
    /// </summary>
    [SerializeField]
    private bool restartShuriken = false;
    #endregion

    #region Private Serialized Fields
    [SerializeField]
    private LayerMask obstacleMask;

    [SerializeField]
    public GameObject FeatherPrefab;

    [SerializeField]
    public GameObject FastFeatherPrefab;

    /// <summary>
    /// Start gives it both feather prefabs. Slashes and scarecrow hits then spawn feathers from it,
    /// but only when isFeathers is on.
    /// </summary>
    public FeatherPool featherPool;

    [SerializeField]
    private Camera main_cam = null;

    [SerializeField]
    private Shader TeamShader;

    /// <summary>
    /// Added to defaultFOV while aiming. The first aiming frame with fewer than three players
    /// changes it to -12, and it keeps that value afterwards.
    /// </summary>
    private float cameraFOVShurikenDelta = -20f;
    #endregion

    #region Mod Player Fields
    [SerializeField]
    public Material armMaterialBlack;
    [SerializeField]
    public Material armMaterialWhite;

    Material armMaterial;
    #endregion

    #region References
    [SerializeField]
    private Sherukin sherukin;
    [SerializeField]
    private PunchCamera myScreenPunch;
    [SerializeField]
    private ModifierManager myMods;
    #endregion

    #region Teammate Setup
    /// <summary>
    /// Counts the scarecrows this player eliminated outside Timed mode.
    /// </summary>
    int scarecrowScore = 0;
    /// <summary>
    /// The other team's number (1 or 2). It is used for scoring and for choosing which team's
    /// scarecrow to respawn.
    /// </summary>
    int oppntTeam = 0;
    GameObject teammate;
    Camera teammatesCam;
    Camera teammatesWCam;
    #endregion

    #region Publicly Viewable Values
    /// <summary>
    /// Cleared by Kill and Suicide and set again by Respawn. Most of Update's movement work, and
    /// the kill checks on both sides of a hit, require it.
    /// </summary>
    public bool isAlive { get; set; }
    /// <summary>
    /// Either 1 or 2: team-bitmask index 0 maps to 1 and any other index maps to 2. It picks
    /// colours and decides whether two players clash or can kill each other.
    /// </summary>
    public int PlayerTeam { get; private set; }
    /// <summary>
    /// Increments once for each scarecrow this player's slash hits.
    /// </summary>
    public int NumHits { get; private set; }
    public float DashTimer { get; private set; }
    public float input_leftStick_x { get; private set; }
    public float input_leftStick_y { get; private set; }
    /// <summary>
    /// While true, this player cannot jump, quick turn or dash, its stick input is not applied to
    /// velocity, and other players cannot kill it.
    /// </summary>
    public bool IsFrozen { get; private set; }
    /// <summary>
    /// Set by CheckLargeFall on every grounded frame and cleared on the first frame of a new fall.
    /// </summary>
    public bool TempF { get; private set; }
    public PlayerInfo playerInfo { get; private set; }
    #endregion

    #region Publicly Viewable Toggles
    public bool Grounded { get; private set; }

    public bool WasGrounded { get; private set; }

    public bool OnSlope { get; private set; }

    /// <summary>
    /// True from a short slash until the dash cooldown ends, a long slash starts, or the player is
    /// killed.
    /// </summary>
    public bool WasShortSlashing { get; private set; }

    public bool Dashing { get; private set; }

    /// <summary>
    /// True from StopDashing until HandleDashCooldown raises dashCooldownTimer back to 1. While
    /// true, it blocks new dashes and short slashes.
    /// </summary>
    public bool DashCooldown { get; private set; }

    public bool OldGrounded { get; private set; }

    /// <summary>
    /// Set on every player by the winning hit. It stops the respawn fade-in and makes EndInvuln do
    /// nothing, so all players stay invulnerable.
    /// </summary>
    public bool IsMatchEnd { get; private set; }

    /// <summary>
    /// Becomes true once the shuriken arm passes 40% of its load lerp, and is cleared by throwing
    /// or cancelling. It switches the camera to the aiming FOV.
    /// </summary>
    public bool Aiming { get; private set; }
    #endregion

    #region Public Field
    /// <summary>
    /// Lets HandleSlash post the swing sound once per slash. EndSlash sets it back to true.
    /// </summary>
    public bool slashSound = true;
    #endregion



    #region Hidden Fields
    /// <summary>
    /// Rest value of the squash spring: a Y scale of 1 means the body is not squashed.
    /// </summary>
    private float targetValue = 1f;
    /// <summary>
    /// False until MatchStartup runs one second after Awake. Until then Update skips all movement
    /// and input actions.
    /// </summary>
    private bool canMove = false;
    /// <summary>
    /// Position of the camera-height spring. Landings kick its velocity
    /// (cameraHeightSpringVelocity), and it settles back toward cameraHeightTargetValue, which
    /// stays 0.
    /// </summary>
    private float cameraHeightTarget = 0;
    private float cameraHeightSpringVelocity = 0;
    private float cameraHeightTargetValue = 0;
    /// <summary>
    /// Current vertical head-bob offset added to the camera height in Update.
    /// </summary>
    private float headBob = 0;
    private float headBobAcceleration = 0;
    private bool canDash = true;
    /// <summary>
    /// Set to 1 second by a successful wall jump and counted down in Update. A kill made while it
    /// is still positive awards the FlyBird achievement.
    /// </summary>
    private float wallJumpTimer = -1;
    /// <summary>
    /// Set to 1 second by a quick turn and counted down in Update. A kill made while it is positive
    /// awards EyesOnTheBackOfYourHead.
    /// </summary>
    private float quickTurnTimer = -1;
    private PlayerState state;
    #endregion

    #region Scripting References
    public GameManager GM { get; private set; }
    private ControllerManager CM;
    private ChambaraInput.ChambaraDevice indevice;
    public GameObject mainCamObj { get; private set; }
    #endregion

    #region References
    private MatchManager MM;
    private TimeController TC;

    private Material otherColor;
    private Material eyelidColor;
    private Material deathColor;
    private Material transpMat;
    private Material swordShadeMat;

    private Rigidbody m_rigidbody;
    private Transform combatTrigger;
    private CombatCallback combatCallback;
    private CollisionCallback GroundTrigger;
    private CollisionCallback SlopeTrigger;
    private CapsuleCollider playerCollider;

    private SurroundingsCheck surroundingsCheck;

    private SimpleSmoothMouseLook mouseLook;

    private Shader _playerShader;
    private Shader _swordShader;

    private Animator sword_animator;
    private Animator modelAnimator;

    private GameObject w_cam;
    private GameObject t_camObj;
    public Material myColor { get; private set; }

    private GameObject hitOpponent = null;

    private GameObject lastHitmark;

    private Quaternion targetRot;

    private Camera t_cam;

    /// <summary>
    /// Reset to 0 on every grounded frame. Flat-ground jumps are allowed while it is at most 1/6 of
    /// a second, which gives a short grace period after walking off a ledge.
    /// </summary>
    public float timeSinceGrounded = 0;

    /// <summary>
    /// Local positions of the sword highlighter: h_lightPosFull is shown at the end of a full dash,
    /// and h_lightPosNone is the resting position.
    /// </summary>
    private Vector3 h_lightPosFull = new Vector3(0, 0.013f, 0);
    private Vector3 h_lightPosNone = new Vector3(0, 0.188f, 0);
    #endregion

    private Vector3 lerpAll;

    private Vector3 leanVector;
    private Vector3 jumpVector;
    private Vector3 desiredVelocity;
    /// <summary>
    /// Rigidbody velocity stored at the end of each Update. On landing it supplies the spring kicks
    /// and the horizontal momentum that is carried over.
    /// </summary>
    private Vector3 lastVelocity;
    /// <summary>
    /// Knockback direction used by HandleClashing. HandleSlash sets it for both players in a clash;
    /// Kill sets it from the nearest opponent.
    /// </summary>
    private Vector3 clashDirection;
    /// <summary>
    /// Normal of the wall found by UpdateWallColliders, or zero when no wall is found. A wall jump
    /// pushes the player along it.
    /// </summary>
    private Vector3 checkNormal;
    private Vector3 animparPos_target;

    #region Character Controller Physics
    private float defaultSensitivityX;
    private float defaultSensitivityY;
    public float defaultFOV;
    /// <summary>
    /// Caps the downward speed that is fed into the walking-velocity target.
    /// </summary>
    private float maxFallSpeed = 30f;
    private float acceleration = 10f;
    /// <summary>
    /// Follows the airborne vertical velocity. fadeFallSound steps it back toward zero.
    /// </summary>
    private float fallSpeedParam = 0f;
    private float holdForwardTimer = 0;
    private float holdBackwardTimer = 0;
    private float holdLeftTimer = 0;
    private float holdRightTimer = 0;

    /// <summary>
    /// Fall-duration thresholds in seconds used by CheckLargeFall. Only falls longer than
    /// medFallTime cause a rumble.
    /// </summary>
    private float shortFallTime = 0.1f;
    private float medFallTime = 1f;
    private float largeFallTime = 3f;

    private float accuracy = 0;

    /// <summary>
    /// Set by jumps. While it is set, a dash follows the body's forward direction; it clears after
    /// 0.25 seconds of accumulated deltaTime.
    /// </summary>
    private bool groundedOverride = false;
    private float groundedOverrideTimer = 0;
    private float wallOverrideTimer = 0;


    private float fallTimer = 0;
    private float lastYVelocity;

    /// <summary>
    /// Per-axis horizontal speed limit and downward speed limit applied whenever the player is not
    /// dashing.
    /// </summary>
    private float maxXZVelocity = 150;
    private float maxYVelocityBeforeDash = 50;

    private float tossOffset = 0;

    private bool wasAirDashing = false;

    /// <summary>
    /// Seconds spent in the current dash. StopDashing resets it after it has been used in the
    /// cooldown formula.
    /// </summary>
    private float dashTimer = 0f;
    /// <summary>
    /// Seconds the current clash knockback has lasted. It is forced to end after maxClashTime (8)
    /// seconds.
    /// </summary>
    private float clashTimer = 0f;
    private float maxClashTime = 8f;

    private float holdJumpTimer = 0;
    #endregion

    #region Move states

    /// <summary>
    /// Extra FOV degrees the camera moves toward while dashing. Short slashes use two thirds of it.
    /// </summary>
    private float deltaFOV = 40;
    /// <summary>
    /// Both of these are overwritten every frame in DoInputActions, with 0.2 and 0.6, so the values
    /// assigned here are never used for decisions.
    /// </summary>
    private float dashActivationTime = 0.1f;
    private float rightTriggerThreshold = .001f;
    private float deadZoneTrigger = 0.15f;
    /// <summary>
    /// Scales grounded walking velocity and (squared) jump impulses, and 1 means ready. StopDashing
    /// lowers it, and HandleDashCooldown raises it by 0.25 per second. For example, at 0.5 grounded
    /// walking runs at half speed and a jump gets 0.25 of its impulse.
    /// </summary>
    private float dashCooldownTimer = 1;
    private float leftTrigger_value = 0;
    private float input_rightStick_x = 0;

    private float rightTrigger;
    private float lastRightTrigger = 0;
    /// <summary>
    /// How long the right trigger (past the dead zone) or the right bumper has been held. It
    /// decides between a dash and a short slash.
    /// </summary>
    private float triggerTimer = 0;
    /// <summary>
    /// Seconds a slash keeps looking for a target before EndSlash runs on its own.
    /// </summary>
    private float maxSlashTime = .2f;
    /// <summary>
    /// Negative FOV offset from squinting: -23 degrees with the eyes fully closed.
    /// </summary>
    private float squintFOV = 0;

    private float headToss;
    private float slashTimer = 0;

    /// <summary>
    /// Time since the fade-in after respawn started. The model becomes opaque at maxInvulnTime - 1
    /// seconds, and invulnerability ends at maxInvulnTime.
    /// </summary>
    private float invulnTimer = 0;
    private float maxInvulnTime = 2.5f;

    /// <summary>
    /// Seconds and frames since death. HandleIsDead compares respawnTimer with fractions of
    /// timeUntilRespawn.
    /// </summary>
    private float respawnTimer = 0;
    private int respawnFrame = 0;
    private float timeUntilRespawn = 10f;

    /// <summary>
    /// Knockback speed of a clash. Clash sets it to 50, and HandleClashing lowers it every frame.
    /// </summary>
    private float clashSpeed = 0;
    private float leanRate = 5f;
    #endregion

    #region Input Checks
    /// <summary>
    /// Input flags filled by GetInput. The *_wasPressed fields for Action1, Action3, Action4 and
    /// RightTrigger hold key-down edges. Those for Action2, RightBumper and LeftBumper hold
    /// "currently held" values from GetKey.
    /// </summary>
    private bool action1_wasPressed = false;
    private bool action1_wasReleased = false;
    private bool action2_wasPressed = false;
    private bool action2_wasReleased = false;
    private bool action3_wasPressed = false;
    private bool action4_wasPressed = false;

    private bool rightTrigger_wasPressed = false;
    private bool rightTrigger_wasReleased = false;
    private bool rightBumper_wasPressed = false;
    private bool rightBumper_wasReleased = false;
    private bool action2_wasWasPressed = false;
    private bool leftBumper_wasPressed = false;
    /// <summary>
    /// The left bumper's key-down edge. It starts the shuriken sound and clears restartShuriken.
    /// </summary>
    private bool leftBumper_down = false;
    #endregion

    #region Flags
    /// <summary>
    /// Set at the apex of a jump, when vertical velocity turns negative, and cleared on landing by
    /// CheckLargeFall.
    /// </summary>
    private bool falling = false;
    /// <summary>
    /// Whether any of the four horizontal capsule casts found a wall this frame. Update copies it
    /// to wasOnWall afterwards.
    /// </summary>
    private bool onWall = false;
    private bool wasOnWall = false;
    private bool wallOverride = false;
    /// <summary>
    /// Horizontal normal of the previous wall-jump attempt. A new wall jump needs a normal more
    /// than 135 degrees away from it. Landing sets it back to zero.
    /// </summary>
    private Vector2 lastWallJumpVector = Vector2.zero;
    /// <summary>
    /// Result of the angle test made in Jump. canJump also reads it.
    /// </summary>
    bool canWallJump;
    bool playerWallOverride = false;
    bool onPlayerWall = false;
    bool wasOnPlayerWall = false;
    bool tossingHead = false;

    /// <summary>
    /// slashing is true while HandleSlash is looking for a target. shortslashing is also true for
    /// quick slashes and selects the short-slash camera effect.
    /// </summary>
    private bool slashing = false;
    private bool shortslashing = false;
    private bool swordHighlighting = false;

    public bool onRamp = false;

    /// <summary>
    /// Drives both the load lerp and the release lerp of the shuriken arm. It is reset when aiming
    /// ends.
    /// </summary>
    private double sherukinUILerpTimer;
    /// <summary>
    /// True from releasing an aimed shuriken until its follow-through finishes. While true,
    /// DoInputActions plays the throw.
    /// </summary>
    private bool isReleasingSherukin;
    private bool canShrink;
    /// <summary>
    /// True during the final-hit slow motion. It halts the movement part of Update.
    /// </summary>
    private bool isSlowMo;
    /// <summary>
    /// True on the frame a short slash starts and cleared on the frames when no short slash is
    /// requested. getCanShortSlash exposes it.
    /// </summary>
    private bool canShortSlash;
    /// <summary>
    /// Read once from PlayerPrefs key "kFeathers": only a stored 1 turns feather effects on.
    /// </summary>
    private bool isFeathers = true;
    /// <summary>
    /// Minimum angle in degrees between the current and previous wall normals for a second wall
    /// jump. For example, turning to a wall 150 degrees away qualifies.
    /// </summary>
    private float minAngleDiffForWallJump = 135f;
    #endregion

    #region Flashes
    /// <summary>
    /// Toggle state and call counter for ScreenFlash.
    /// </summary>
    private bool FlashOn = false;
    private int Flashes = 0;
    /// <summary>
    /// Set by Kill and by match end, cleared by EndInvuln. While true, Kill does nothing, and
    /// attacking ends it early.
    /// </summary>
    public bool isInvulnerable = false;
    #endregion

    #region Match Values
    /// <summary>
    /// When true, a dash input starts GameEndPlayerScript's throw instead of a dash, and the
    /// release slash is blocked.
    /// </summary>
    public bool isEnding = false;
    /// <summary>
    /// True during WaitForFinalHitWin's slow motion. Hit and feather effects started then are
    /// delayed by 0.25 seconds.
    /// </summary>
    public bool inFinalHit = false;
    /// <summary>
    /// Set on the player killed by the final hit. It halts movement and closes that player's
    /// eyelids.
    /// </summary>
    private bool finalHitLoss = false;
    /// <summary>
    /// Set on the winner after the slow motion. HandleIsFinalHit then widens that player's viewport
    /// every frame.
    /// </summary>
    private bool finalHitWin = false;
    #endregion

    #region EyeClosed Check
    /// <summary>
    /// True only when leftTrigger_value is exactly 1, which happens with Action2 held or the
    /// trigger fully pressed. A kill made then awards BlindSamurai.
    /// </summary>
    private bool eyesClosed = false;
    #endregion

    /// <summary>
    /// Set by EndSlash and cleared by StartDashing. It stops a dash that already slashed from
    /// slashing again when it ends.
    /// </summary>
    private bool hasAttacked = false;
    /// <summary>
    /// Part of the clash test in HandleSlash. EndSlash clears it.
    /// </summary>
    private bool hasCollided = false;

    /// <summary>
    /// True from Clash until the knockback fades or times out. It blocks jumping, dashing and
    /// slashing.
    /// </summary>
    private bool clashing = false;
    /// <summary>
    /// Direction code from handleAnimationMath: 0 forward, 1 back, 2 right, 3 left.
    /// </summary>
    private int dirMoving = -1;
    /// <summary>
    /// Awake replaces the inspector prefab reference with a scene instance of it. Kill moves and
    /// activates that instance as the visible corpse.
    /// </summary>
    [SerializeField]
    private PlayerDeathController deathDummy;
    [SerializeField]
    private GameObject squashBody;
    [SerializeField]
    private GameObject koSword;
    [SerializeField]
    private GameObject frozenText;
    [SerializeField]
    private GameObject myStars;
    [SerializeField]
    private GameObject sherukinReticle;
    [SerializeField]
    private GameObject sherukinArmModel;
    [SerializeField]
    private GameObject AnimationHelper;
    [SerializeField]
    private GameObject Eyelid1;
    [SerializeField]
    private GameObject Eyelid2;
    [SerializeField]
    private GameObject ClashSmokePrefab;
    [SerializeField]
    private GameObject HitmarkPrefab;
    [SerializeField]
    private GameObject model;
    [SerializeField]
    public GameObject[] model_Clothes;
    [SerializeField]
    private GameObject model_sword;
    [SerializeField]
    private GameObject player_sword;
    [SerializeField]
    private GameObject ghost;
    [SerializeField]
    private GameObject deathEffect;
    [SerializeField]
    private GameObject jumpEffect; //we have both a ground and independent player effect
    [SerializeField]
    private GameObject BulletTimeCam;

    /// <summary>
    /// Footstep gate: WaitForFootSteps clears it for 0.3 seconds so steps are spaced apart.
    /// </summary>
    private bool step = true;
    /// <summary>
    /// Base ground speed: 9 normally, 6 while aiming a shuriken, 4 while snared.
    /// </summary>
    private float walkSpeed = 9f;
    /// <summary>
    /// Limits clash smoke to 30 puffs. HandleRespawnFadeIn resets it.
    /// </summary>
    private int numSmoke = 0;

    #region StartupMethods
    /// <summary>
    /// The order of these calls matters. The death dummy is instantiated first so a corpse object
    /// exists. SetComponentReferences fetches GM, which ConfigureInfoWithID needs for the username.
    /// The ID passes come next, because InitializeValues, SetColors and SetupCamera all read
    /// playerInfo.ID or the PlayerTeam derived from it.
    /// </summary>
    void Awake()
    {
        // don't change these unless you don't want to experience joy

        // !DON'T TOUCH THIS CODE UPTO
        deathDummy = Instantiate(deathDummy, transform.position, transform.rotation) as PlayerDeathController;
        SetComponentReferences();
        // Gives the hierarchy configurator the method name "SetPlayerInfo" and a new PlayerInfo
        // for this ID. Later steps assume playerInfo has been set by this pass.
        ConfigureInfoWithID(CurrentID);
        InitChildrenWithID(CurrentID);
        // Incremented only after both configuration passes, so both use the same ID and the next
        // player's Awake gets the next number.
        CurrentID++;
        // !UNTIL HERE

        // theoretically we should be able to do multiple ids but not right now
        InitializeValues();
        SetColors();
        SetupCamera();
        SetupAnimation();
        SetVibration(0);
        WaitForMatchStart();
    }

    /// <summary>
    /// Fetches the match and time singletons, then reads Sherukin and ModifierManager from this
    /// object, replacing any inspector references. It loads the jump dust from Resources, gives the
    /// player one shuriken, faces it toward the map's centre, passes the feather prefabs to the
    /// pool, and gives the death dummy's hierarchy the dead material.
    /// </summary>
    private void Start()
    {
        MM = MatchManager.Instance;
        TC = TimeController.Instance;
        myStars.SetActive(false);
        sherukin = this.gameObject.GetComponent<Sherukin>();
        myMods = this.gameObject.GetComponent<ModifierManager>();
        jumpEffect = Resources.Load("JumpDust") as GameObject;
        // Only with a GameManager present does the shuriken get its material and the UI arm its
        // rest pose. With GameMode.None the tutorial UI camera is also turned off.
        if (GM != null)
        {
            ColorSwitcher c = GM.GetComponent<ColorSwitcher>();
            sherukin.sherukin_mat = c._deadMaterial;
            sherukinUIArm.transform.position = originalSherukinUITransform.position;
            sherukinUIArm.transform.rotation = originalSherukinUITransform.rotation;
            if (GM.mode == GameManager.GameMode.None)
            {
                UICam.SetActive(false);
            }
        }
        sherukin.sherukinCount = 1;
        snareStrength = 0.26f;
        swordHighlighting = true;

        // AUGHHH THIS IS SO FRUSTRATING
        transform.forward = (new Vector3(0f, 0f, 0f) - new Vector3(transform.position.x, 0, transform.position.z)).normalized;
        // The line above turns the body toward the world origin in the XZ plane. This call turns
        // the mouse-look toward the same point, so body and view agree at the start.
        mouseLook.setLookDirection(new Vector3(0, 0, 0));     

        featherPool.SetFeatherPrefab(FeatherPrefab);
        featherPool.SetFastFeatherPrefab(FastFeatherPrefab);

        // Setup Death Dummy
        SetHierarchyMaterial(deathDummy.transform, deathColor);
    }

    /// <summary>
    /// Resets the shared ID counter and spawn list, so the next scene starts numbering at 0 and
    /// collects spawn points again.
    /// </summary>
    private void OnDestroy()
    {
        CurrentID = 0;
        spawnTransforms = null;
    }
    #endregion

    #region Update
    void Update()
    {

        if (action1_wasReleased)
        {
            if (gameObject.GetComponent<Rigidbody>().velocity.y > 0 && !Grounded)
            {
                gameObject.GetComponent<Rigidbody>().velocity = new Vector3(gameObject.GetComponent<Rigidbody>().velocity.x, gameObject.GetComponent<Rigidbody>().velocity.y * 1, gameObject.GetComponent<Rigidbody>().velocity.z);
            }
        }

        // Achievement windows count down here whether or not movement is allowed.
        if (wallJumpTimer > 0)
        {
            wallJumpTimer -= Time.deltaTime;
        }

        if (quickTurnTimer > 0)
        {
            quickTurnTimer -= Time.deltaTime;
        }

        // Sets the render queue of the shuriken arm's material every frame so it draws late, after
        // the normal scene geometry.
        sherukinArmModel.GetComponent<Renderer>().material.renderQueue = 4000;
        // The device and input are read before anything below uses the input flags. This also
        // happens on frames when movement is gated off, so edge flags stay current.
        GetController();
        GetInput();
        // Once the last shuriken is gone and no release is playing, the UI arm moves to its empty
        // pose. The position check makes this happen once, not every frame.
        if (sherukin.sherukinCount == 0 && !isReleasingSherukin)
        {
            if (!sherukinUIArm.transform.position.Equals(noSherukinTransform.position))
            {
                sherukinUIArm.transform.position = noSherukinTransform.position;
                sherukinUIArm.transform.rotation = noSherukinTransform.rotation;
                sherukinUIModel.SetActive(false);
            }
        }

        // Gates all movement, input actions and camera motion. A player that is dead, frozen at
        // match start, lost the final hit, in slow motion or without a pad skips this whole block.
        if (indevice != null && isAlive && canMove && !finalHitLoss && !MM.isPaused() && !isSlowMo)
        {
            // Falling below the kill height is checked first, so a player killed this way skips no
            // later step but is already dead for them.
            HandleSuicide();
            HandleGrounded();


            GetLeftStickInput();
            GetRightStickInput();
            DoInputActions();
            DoQuickTurn();
            CloseEyes();

            UpdateWallColliders();
            HandleWallAndGroundOverride();

            // Grounding is set after the wall and ground overrides, so those overrides act on the
            // previous frame's Grounded value.
            IsGrounded();
            IsFalling();
            Falling();

            // While frozen, desiredVelocity is not recomputed, so UpdateCharacterVelocity keeps
            // using the last value that was computed.
            if (!IsFrozen)
            {
                ApplyInputVelocity();
            }
            UpdateCharacterVelocity();
            UpdateCameraMovementEffects();

            HandleDashCooldown();
            HandleSlash();
            modelAnimator.SetFloat("DistanceToGround", DistanceToGround());

            UpdateSwordHighlighting();

            UpdateSquish();
            // Head bob follows horizontal speed divided by 7. For example, at 13 units per second
            // the factor is about 1.86, giving a sine of amplitude about 0.19 at 10.5 radians per
            // second.
            if (Grounded || OnSlope)
            {
                headBobAcceleration = Mathf.Abs(new Vector3(GetComponent<Rigidbody>().velocity.x, 0, GetComponent<Rigidbody>().velocity.z).magnitude) / 7f;
            }
            else
            {
                headBobAcceleration = 0;
            }

            // Without ground speed the bob lerps back to 0 at rate 12 instead of following the
            // sine.
            if (headBobAcceleration != 0)
            {
                headBob = Mathf.Lerp(headBob, Mathf.Sin(Time.time * 10.5f) * 0.1f * headBobAcceleration, Time.deltaTime * 10f);
            }
            else
            {
                headBob = Mathf.Lerp(headBob, 0, Time.deltaTime * 12f);
            }

            // Moves the camera-height spring back toward its target (0). Landings give it its
            // velocity.
            Springy.Spring(ref cameraHeightTarget, ref cameraHeightSpringVelocity, cameraHeightTargetValue, 0.5f, 15f, Time.deltaTime);

            // Camera height is the fixed eye height plus the spring offset plus the head bob.
            transform.FindChild("Main Camera").localPosition = new Vector3(0f, 1.346429f + cameraHeightTarget + headBob, 0f);
            // Stored after HandleWallAndGroundOverride has used it, so next frame it holds this
            // frame's wall contact.
            wasOnWall = onWall;

        }
        // These four run even when movement is gated off, so knockback, the death sequence, the
        // final-hit cameras and the respawn fade keep updating.
        HandleClashing();
        HandleIsDead();
        HandleIsFinalHit();
        HandleRespawnFadeIn();

        // Recorded after all velocity changes, for next frame's landing logic.
        lastVelocity = GetComponent<Rigidbody>().velocity;
    }
    #endregion

    /// <summary>
    /// Ends any dash with the cooldown starting at snareStrength and the snare visuals turned on.
    /// </summary>
    public void Ensnare()
    {
        StopDashing(snareStrength, true);
    }

    /// <summary>
    /// Stops the "dashing" animation and adds the reset tag to the animator.
    /// To be called from key frame when swinging animation occurs.
    /// </summary>
    public void StopFirstPersonAttack()
    {
        sword_animator.SetBool("dashing", false);
        sword_animator.SetBool("attack", false);
        sword_animator.SetBool("reset", true);
    }

    public void Suicide()
    {
        // Checked before calling Kill, because Kill itself sets isInvulnerable. If the player was
        // already invulnerable, Kill does nothing, so this method posts the death sounds itself.
        // It also clears isAlive on its own, so the respawn sequence still starts.
        bool killed = !isInvulnerable; // Kill posts the death sounds itself
        Kill(main_cam.gameObject);
        isAlive = false;
        respawnTimer = 0;
        respawnFrame = 0;
        if (!killed)
        {
            AudioManager.PostEvent("Play_sfx_plumage_"+myMods.myModifier.plumage.ToString(), this.gameObject);
            AudioManager.PostEvent("Play_sfx_plumage_Default", this.gameObject);
        }

        sword_animator.SetBool("reset", true);
        sword_animator.SetBool("dashing", false);
        modelAnimator.SetInteger("AttackState", 0);

        mouseLook.enabled = false;

        GetComponent<Renderer>().material = deathColor;
        Eyelid1.GetComponent<Renderer>().material.color = deathColor.color;
        Eyelid2.GetComponent<Renderer>().material.color = deathColor.color;
        hitOpponent = null;
    }
    /// <summary>
    /// Applies the team colour to the world model and world sword, and the shaded material tinted
    /// with team and dead colours to the first-person sword.
    /// </summary>
    public void StartColors()
    {
            model.GetComponent<Renderer>().material = myColor; //change the material on the player model
            model_sword.GetComponent<Renderer>().material = myColor; //change the material on the player model
            player_sword.GetComponent<Renderer>().material = swordShadeMat; //change the material on the player model
            player_sword.GetComponent<Renderer>().material.SetColor("_Color", myColor.color); //change the material on the player model
            player_sword.GetComponent<Renderer>().material.SetColor("_OccludeColor", deathColor.color); //change the material on the player model
        
    }

    /// <summary>
    /// While on a ramp, gravity is off and the player counts as grounded. GetLeftStickInput turns
    /// gravity back on only while the stick pushes forward.
    /// </summary>
    public void EnterRamp(bool entering)
    {
        onRamp = entering;
        if (entering)
        {
            GetComponent<Rigidbody>().useGravity = false;
            SetGrounded(true);
        }
        else
        {
            GetComponent<Rigidbody>().useGravity = true;
            SetGrounded(false);
        }
    }

    /// <summary>
    /// Stops the sword, zeroes velocity, starts knockback at speed 50 and begins a cooldown. The
    /// cooldown is 0.2 * (maxDashTime - dashTimer) / (maxDashTime - minDashTime) + 0.6. With the
    /// defaults, a clash at dashTimer 0 gives 0.2 * 0.7 / 0.45 + 0.6 ≈ 0.91, and one at the full
    /// 0.7 gives 0.6.
    /// </summary>
    public void Clash()
    {
        sword_animator.SetBool("dashing", false);
        sword_animator.SetBool("attack", true);
        m_rigidbody.velocity = Vector3.zero;
        hitOpponent = null;
        clashing = true;
        Dashing = false;
        clashSpeed = 50;
        clashTimer = 0;
        // Inside Kill, isAlive is already false when this runs, so the clash rumble is skipped and
        // Kill schedules its own vibration.
        if (isAlive)
        {
            SetVibration(0.13f);
        }

        //This gets the adjusted cooldown time only for the player being killed
        float cdTime = 0.19999999f * (maxDashTime - dashTimer) / (maxDashTime - minDashTime) + 0.6f;
        StopDashing(cdTime);
    }

    /// <summary>
    /// Places the corpse at this player's pose, lets PlayerDeathController.Impact react to the
    /// killer object, and gives it a quarter of the player's velocity.
    /// </summary>
    private void SpawnDeathDummy(GameObject enemy,GameObject enemyPlayer, bool isFinalHit)
    {
        deathDummy.transform.position = transform.position;
        deathDummy.transform.rotation = transform.rotation;
        deathDummy.Impact(enemy, ClashSmokePrefab, isFinalHit);
        deathDummy.GetComponent<Rigidbody>().velocity = m_rigidbody.velocity * 0.25f;
    }

    /// <summary>
    /// Walks the child hierarchy depth-first. Only leaf transforms are changed: their renderer, if
    /// any, gets the death material, and they move to the model's layer.
    /// </summary>
    private void SetHierarchyMaterial(Transform root, Material material)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            Renderer childRenderer = child.GetComponent<Renderer>();

            // Recurse on non-leaf nodes
            if (child.childCount > 0)
            {
                SetHierarchyMaterial(child, material);
            }
            else
            {
                if (childRenderer != null)
                {
                    childRenderer.material = deathColor;
                }
                child.gameObject.layer = model.layer;
            }
        }
    }

    /// <summary>
    /// Slot 3 of model_Clothes must exist. The layer name uses the one-based ID, so ID 0 gets
    /// "P1PlayerModel".
    /// </summary>
    public void AddToClothes(GameObject go)
    {
        model_Clothes[3] = go;
        go.layer = LayerMask.NameToLayer("P" + (playerInfo.ID + 1) + "PlayerModel");
    }

    public void Kill(GameObject killer)
    {
        Kill(false, killer,this.gameObject);
    }

    /// <summary>
    /// Does nothing if the player is already dead or invulnerable. Otherwise it sets isAlive false
    /// and isInvulnerable true at once, so a second hit in the same frame is ignored. isFinal
    /// selects the match-ending path: the killer is stopped and this player's collider is turned
    /// off instead of a ghost being spawned.
    /// </summary>
    public void Kill(bool isFinal, GameObject killer, GameObject enemyPlayer)
    {
        if (isAlive && !isInvulnerable)
        {
            canShrink = true;
            model_sword.GetComponent<Renderer>().enabled = false;
            SpawnDeathDummy(killer, enemyPlayer, isFinal);
            if (isFinal)
            {
                // On the final hit, the killing player's Rigidbody is stopped so the winner stays
                // in place for the slow-motion shot.
                Rigidbody r = enemyPlayer.GetComponent<Rigidbody>();
                myStars.SetActive(false);
                
                r.velocity = Vector3.zero;
            }

            isAlive = false;
            isInvulnerable = true;

            Dashing = false;
            slashing = false;
            shortslashing = false;
            WasShortSlashing = false;
            DashCooldown = false;

            // Set to 1 here, but Clash below replaces it with its own cooldown value. Because
            // dashTimer has just been cleared, that value is about 0.91 with the defaults.
            dashCooldownTimer = 1;
            dashTimer = 0;

            sword_animator.SetBool("dashing", false);
            sword_animator.SetBool("attack", false);
            sword_animator.SetBool("reset", true);
            modelAnimator.SetInteger("AttackState", 0);

            Eyelid1.GetComponent<Renderer>().material.color = deathColor.color;
            Eyelid2.GetComponent<Renderer>().material.color = deathColor.color;
            hitOpponent = null;

            combatCallback.target = null;
            combatCallback.targets.Clear();
            combatCallback.collision = false;
            respawnTimer = 0;
            respawnFrame = 0;

            // On a normal death the shuriken arm and the Sherukin are reset. On the final hit they
            // are left as they are.
            if (!isFinal)
            //sherukin lerping back to holding position
            {
                sherukinUILerpTimer = 0;
                sherukinHeld = false;
                isReleasingSherukin = false;

                //shuriken explosion
                sherukin.Reset();
            }
            else
            {
                playerCollider.enabled = false;
            } //disable the collider in 1 shot so we can have victory ending

            if (sword_highlighter)
            {
                this.sword_highlighter.localPosition = h_lightPosNone;
            }

            AudioManager.PostEvent("Play_sfx_plumage_"+myMods.myModifier.plumage.ToString(), this.gameObject);
            AudioManager.PostEvent("Play_sfx_plumage_Default", this.gameObject);

            // Unfreezing rotation and adding torque plus a forward impulse makes the body tumble
            // as it dies.
            m_rigidbody.freezeRotation = false;
            m_rigidbody.AddTorque(gameObject.transform.forward * 600f);
            m_rigidbody.AddForce(gameObject.transform.forward * 20f, ForceMode.Impulse);

            int killerIndex = -1;
            float closestDistance = float.MaxValue;
            // The "killer" credited here is the nearest other object in playerObjects, measured by
            // squared distance, skipping self, teammate and empty slots. It is not taken from the
            // object passed in. For example, opponents at 3 and 5 units give the one at 3. If none
            // qualify, the index stays -1.
            for (int i = 0; i < PlayerManager.Instance.playerObjects.Length; i++)
            {
                var otherPlayerObj = PlayerManager.Instance.playerObjects[i];
                // ignore self, ignore teammate, ignore null
                if (i != this.playerInfo.ID && i != PlayerTeamBitMask.GetTeammateID(this.playerInfo.ID) && otherPlayerObj != null)
                {
                    float d = Vector3.SqrMagnitude(this.transform.position - otherPlayerObj.transform.position);
                    if (d < closestDistance)
                    {
                        killerIndex = i;
                        closestDistance = d;
                    }
                }
            }
            DeathEventData data = new DeathEventData();
            data.deadPlayer = this.playerInfo.ID;
            data.killerPlayer = killerIndex;
            data.deathPos = this.transform.position;

            if (killerIndex > -1)
            {
                Transform killerTransform = PlayerManager.Instance.playerObjects[killerIndex].transform;
                // The horizontal knockback is the killer's forward plus the vector from the killer
                // to this player. The vertical part reduces to half the height difference (this
                // minus killer). The result is normalised.
                clashDirection = new Vector3(killerTransform.forward.x - (killerTransform.position.x - transform.position.x), ((killerTransform.forward.y - (killerTransform.position.y - transform.position.y)) - killerTransform.forward.y) * 0.5f, killerTransform.forward.z - (killerTransform.position.z - transform.position.z)).normalized;
            }
            // Runs after clashDirection is set, so the knockback uses the direction just computed.
            Clash();

            // The final hit delays the rumble by 0.25 seconds to match the delayed hit effects.
            StartCoroutine(DoVibrate(0.2f, isFinal ? 0.25f : 0));

            // Score and replay events are recorded only when a match manager exists and a killer
            // was found. The point goes to oppntTeam and is credited to killerIndex.
            if (MM && killerIndex > -1)
            {
                MM.GetComponent<ReplayTracker>().AddEvent(data);
                MM.incrementScore(oppntTeam, killerIndex);
            }

            mainCamObj.GetComponent<SimpleSmoothMouseLook>().enabled = false;
            GetComponent<Renderer>().material = deathColor;
 
            // A final-hit loss only sets finalHitLoss. Any other death shows the ghost with two
            // transparent team-coloured materials at half alpha, and the ghost is given the
            // respawn point FindRespawnPoint picks.
            if (isFinal)
            {
                finalHitLoss = true;
            }
            else
            {
                Renderer ghostShader = ghost.transform.FindChild("Cube").GetComponent<Renderer>();
                ghostShader.enabled = true;
                ghost.SetActive(true);
                m_rigidbody.velocity = Vector3.zero;
                m_rigidbody.angularVelocity = Vector3.zero;
                ghostShader.materials = new Material[] { transpMat, transpMat };
                ghostShader.materials[0].color = new Color(myColor.color.r, myColor.color.g, myColor.color.b, 0.5f);
                ghostShader.materials[1].color = new Color(myColor.color.r, myColor.color.g, myColor.color.b, 0.5f);
                ghost.GetComponent<GhostControl>().SetSpawnPoint(FindRespawnPoint());
            }
            // All world-model renderers are hidden so only the corpse and ghost remain visible.
            model.GetComponent<Renderer>().enabled = false;
            for (int i = 0; i < model_Clothes.Length; i++)
            {
                model_Clothes[i].GetComponent<Renderer>().enabled = false;
            }
            model_sword.GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// Undoes Kill: shows the model, removes the corpse, clears combat targets and animator states,
    /// and plays the respawn sounds. isInvulnerable stays true from Kill, so HandleRespawnFadeIn
    /// raises the alpha of the transparent materials set below until EndInvuln restores opaque
    /// ones.
    /// </summary>
    public void Respawn()
    {
        model_sword.GetComponent<Renderer>().enabled = true;
        model.GetComponent<Renderer>().enabled = true;
        for (int i = 0; i < model_Clothes.Length; i++)
        {
            model_Clothes[i].GetComponent<Renderer>().enabled = true;
        }
        deathDummy.Deactivate();
        gameObject.GetComponent<Rigidbody>().freezeRotation = true;
        hitOpponent = null;

        // Clears any target gathered while dead, so the first slash after respawning does not hit
        // something queued earlier.
        combatCallback.target = null;
        combatCallback.targets.Clear();
        combatCallback.collision = false;

        sword_animator.SetBool("reset", false);
        sword_animator.SetBool("dashing", false);
        sword_animator.SetBool("attack", false);
        modelAnimator.SetInteger("AttackState", 0);

        AudioManager.PostEvent("Play_sfx_respawn", this.gameObject);
        AudioManager.PostEvent("Play_sfx_respawn_"+myMods.myModifier.plumage.ToString(), this.gameObject);

        // Enable Controls
        mainCamObj.GetComponent<SimpleSmoothMouseLook>().enabled = true;

        GetComponent<Renderer>().material = myColor;
        model.GetComponent<Renderer>().material = transpMat;
        // Uses the team colour already on the transparent material with alpha 0, so the model,
        // clothes and both swords start fully invisible.
        Color c = new Color(model.GetComponent<Renderer>().materials[0].color.r, model.GetComponent<Renderer>().materials[0].color.g, model.GetComponent<Renderer>().materials[0].color.b, 0);
        model.GetComponent<Renderer>().material.color = c;
        for (int i = 0; i < model_Clothes.Length; i++)
        {
            model_Clothes[i].GetComponent<Renderer>().enabled = true;
            model_Clothes[i].GetComponent<Renderer>().material.color = c;
        }

        model_sword.GetComponent<Renderer>().material = transpMat;
        model_sword.GetComponent<Renderer>().material.color = c;

        player_sword.GetComponent<Renderer>().material = transpMat;
        player_sword.GetComponent<Renderer>().material.color = c;

        Eyelid1.GetComponent<Renderer>().material.color = eyelidColor.color;
        Eyelid2.GetComponent<Renderer>().material.color = eyelidColor.color;

        // Look at center of map upon respawn
        transform.forward = (Vector3.zero - new Vector3(transform.position.x, 0, transform.position.z)).normalized;
        // The line above turns the body to face the map's centre. This call turns the mouse-look
        // to match.
        mouseLook.setLookDirection(Vector3.zero);

        ghost.SetActive(false);
        model.SetActive(true);
        model_sword.SetActive(true);
        player_sword.SetActive(true);
        Eyelid1.SetActive(true);
        Eyelid2.SetActive(true);

        ghost.GetComponent<GhostControl>().enabled = false;

        mainCamObj.transform.GetComponent<CameraOrbit>().StopTracking();

        // The UI arm returns to its rest pose and is shown again.
        needsNewSherukin = true;
        sherukinUIArm.SetActive(true);
        sherukinUIModel.SetActive(true);
        sherukinUIArm.transform.position = originalSherukinUITransform.position;
        sherukinUIArm.transform.rotation = originalSherukinUITransform.rotation;

        // isAlive is set last, after the body and view are ready, and residual spin or motion is
        // cleared.
        isAlive = true;
        m_rigidbody.velocity = Vector3.zero;
        m_rigidbody.angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// Picks a random entry from the shared spawn list and removes it, so no later call returns the
    /// same point. Random.Range(int, int) excludes the upper bound. On an empty list the index
    /// lookup throws.
    /// </summary>
    public Vector3 StartRespawn()
    {
        var spawn = spawnTransforms[UnityEngine.Random.Range(0, spawnTransforms.Count)].transform;
        spawnTransforms.Remove(spawn);
        return spawn.position;
    }

    public void SetTutorial(bool enable)
    {
        UICam.SetActive(enable);
    }

    /// <summary>
    /// Started by name from HandleSlash when this player lands the match-winning hit. It frames
    /// both players with a bullet-time camera, runs slow motion for 10 real seconds, raises this
    /// player's cameras and shows victory, then calls VictoryCheck about 4.5 seconds later.
    /// </summary>
    public IEnumerator WaitForFinalHitWin()
    {
        inFinalHit = true;

        // Captured before the first yield, because HandleSlash calls EndSlash right after starting
        // this coroutine and EndSlash clears hitOpponent.
        var killedPlayer = hitOpponent;
        isSlowMo = true;
        mouseLook.EnterSlowMotion();
        // Pausing is turned off so the slow-motion sequence cannot be interrupted. It is turned
        // back on after the slow motion.
        Settings.PauseController.Instance.enabled = false;

        yield return new WaitForSeconds(0.01f);

        var opponentPos = killedPlayer.transform.position;
        var displacement = opponentPos - transform.position;
        // Halving the displacement places the midpoint halfway between the two players.
        displacement.Scale(new Vector3(0.5f, 0.5f, 0.5f));
        var midpoint = transform.position + displacement;

        // Instantiate a new bullet time camera
        var camPosition = Instantiate(BulletTimeCam);
        var bulletCam = camPosition.transform.GetChild(0);

        // Align it with the killed player's orientation
        camPosition.transform.position = midpoint;
        // The rig looks from the midpoint toward the loser, so the offsets below are relative to
        // the line between the players.
        camPosition.transform.LookAt(opponentPos);

        // Pick the nicest camera position, starting at the center
        // Get 5 possible positions
        var possiblePositions = new Vector3[5];
        // Five candidates, all 2 units up: behind-left and behind-right (-3 forward, ∓5 right), in
        // front on the left and right (+3 forward, ∓5 right), and slightly behind the centre (-1
        // forward). They are tried in this order.
        possiblePositions[0] = camPosition.transform.position +
                               camPosition.transform.forward * -3 +
                               camPosition.transform.right * -5 +
                               camPosition.transform.up * 2;
        possiblePositions[1] = camPosition.transform.position +
                               camPosition.transform.forward * -3 +
                               camPosition.transform.right * 5 +
                               camPosition.transform.up * 2;
        possiblePositions[2] = camPosition.transform.position +
                               camPosition.transform.forward * 3 +
                               camPosition.transform.right * -5 +
                               camPosition.transform.up * 2;
        possiblePositions[3] = camPosition.transform.position +
                               camPosition.transform.forward * 3 +
                               camPosition.transform.right * 5 +
                               camPosition.transform.up * 2;
        possiblePositions[4] = camPosition.transform.position +
                               camPosition.transform.forward * -1 +
                               camPosition.transform.right * 0 +
                               camPosition.transform.up * 2;

        // Raycast from the midpoint to these positions, and
        // pick the first one that is unobstructed or far enough from the obstacles
        for (int i = 0; i < possiblePositions.Length; i++)
        {
            // Each candidate is tested with a ray from the midpoint against the Obstacle layer.
            // The first clear path places the camera and records its index for BulletCamRotate. A
            // path blocked more than 4 units out places the camera at the hit point. If the last
            // candidate is blocked closer than that, its hit point is used anyway.
            RaycastHit rch;
            if (Physics.Raycast(midpoint,
                                possiblePositions[i] - midpoint,
                                out rch,
                                Vector3.Distance(midpoint, possiblePositions[i]),
                                1 << LayerMask.NameToLayer("Obstacle")))
            {
                if (rch.distance > 4) // Guaranteed distance from obstacles - somewhat arbitrary currently
                {
                    bulletCam.transform.position = rch.point;
                    break;
                }
                else if (i == possiblePositions.Length - 1)
                {
                    bulletCam.transform.position = rch.point;
                }
            }
            else
            {
                bulletCam.transform.position = possiblePositions[i];
                camPosition.GetComponent<BulletCamRotate>().camPosition = i;
                break;
            }
        }

        // Whatever position was chosen, the camera is aimed at the midpoint.
        bulletCam.transform.LookAt(midpoint);

        // Excute slow motion/visual effect
        float prevFixedDeltaTime = Time.fixedDeltaTime;
        // Time runs at 5%. fixedDeltaTime is scaled by the same factor, so physics still steps as
        // often in real time. Because WaitForSeconds counts scaled time, the 0.5 second wait below
        // lasts 10 real seconds.
        Time.timeScale = 0.05f;
        Time.fixedDeltaTime = Time.timeScale * Time.fixedDeltaTime;
        yield return new WaitForSeconds(0.5f);
        camPosition.SetActive(false);
        isSlowMo = false;
        mouseLook.ExitSlowMotion();
        Settings.PauseController.Instance.enabled = true;
        // Restores the fixed step saved before slow motion and normal time.
        Time.fixedDeltaTime = prevFixedDeltaTime;
        Time.timeScale = 1;

        // Victory
        inFinalHit = false;
        MM.UI.FlashVictory(true);
        finalHitWin = true;
        t_camObj.SetActive(false);
        // The team camera is turned off, and this player's main and weapon cameras are raised by 5
        // so they draw over the other viewports.
        main_cam.depth += 5;
        w_cam.GetComponent<Camera>().depth += 5;
        MM.UI.DoEndGame();
        MM.allowPause = false;
        MM.canDisconnectQuit = false;
        yield return new WaitForSeconds(2);
        // In three- and four-player games the teammate is looked up from playerObjects if it has
        // not been cached yet.
        if (GameSettings.PlayerCount.value == 4 || GameSettings.PlayerCount.value == 3)
        {
            int teammateIndex = PlayerTeamBitMask.GetTeammateID(playerInfo.ID);
            if (teammate == null && PlayerManager.Instance.playerObjects[teammateIndex] != null)
            {
                teammate = PlayerManager.Instance.playerObjects[teammateIndex];
            }
        }
        yield return new WaitForSeconds(2.5f);
        MM.UI.FlashVictory(false);
        MM.VictoryCheck();
    }

    /// <summary>
    /// The teammate's version of the victory: after 1.5 seconds it takes the same camera steps
    /// without the slow motion or the UI.
    /// </summary>
    public IEnumerator WaitForFinalHitWinTeammate()
    {
        yield return new WaitForSeconds(1.5f);

        // Victory
        finalHitWin = true;
        t_camObj.SetActive(false);
        main_cam.depth += 5;
        w_cam.GetComponent<Camera>().depth += 5;
    }

    public void SetMatchEnd()
    {
        IsMatchEnd = true;
        isInvulnerable = true;
    }

    /// <summary>
    /// HandleGrounded starts this by name on every grounded frame, so several copies can run
    /// together. Each adds 1 per frame until fallSpeedParam is no longer negative.
    /// </summary>
    public IEnumerator fadeFallSound()
    {
        while (fallSpeedParam < 0)
        {
            fallSpeedParam = fallSpeedParam + 1;
            yield return new WaitForEndOfFrame();
        }
    }

    #region GM Controlled Methods
    public void updateInverted() { mouseLook.invertY = GM.invertedY[playerInfo.ID]; }
    /// <summary>
    /// Reapplies the combat trigger's position and scale from the GameManager, for example after a
    /// precision setting changes.
    /// </summary>
    public void updatePrecision()
    {
        combatTrigger.localPosition = GM.getCombatTriggerPosition();
        combatTrigger.localScale = GM.getCombatTriggerScale();
    }

    /// <summary>
    /// Without a device this does nothing, so callers do not need to check for a pad.
    /// </summary>
    public void SetVibration(float intensity)
    {
        if (indevice != null)
        {
            indevice.Vibrate(intensity);
        }
    }

    public void SetPlayerInfo(PlayerInfo info)
    {
        playerInfo = info;
    }

    /// <summary>
    /// Stores the first-person sword and moves it to this player's weapon layer. For ID 2 that
    /// layer is "P3FirstPersonWeapons", so playerInfo must be set before this is called.
    /// </summary>
    public void AddFPSword(GameObject go)
    {
        player_sword = go;
        go.layer = LayerMask.NameToLayer("P" + (playerInfo.ID + 1) + "FirstPersonWeapons");
    }

    public void AddWorldSword(GameObject go)
    {
        model_sword = go;
        go.layer = LayerMask.NameToLayer("P" + (playerInfo.ID + 1) + "PlayerModel");
    }

    public GameObject GetFPSword()
    {
        return player_sword;
    }

    public GameObject GetWorldSword()
    {
        return model_sword;
    }

    /// <summary>
    /// Does nothing without a GameManager. Team 1 gets the black materials and team 2 the white
    /// ones; any other team value keeps the previous materials and the black arm. Copies are made
    /// of the sword-shade and transparent materials so this player's tinting does not change the
    /// shared ColorSwitcher assets.
    /// </summary>
    public void SetColors()
    {
        if (GM != null)
        {
            armMaterial = armMaterialBlack;
            ColorSwitcher c = GM.GetComponent<ColorSwitcher>();
            // PlayerTeam is already 1 or 2 here, because InitializeValues runs before this in
            // Awake.
            if ((PlayerTeam == 1))
            {
                myColor = c._PlayerBlack;
                otherColor = c._PlayerWhite;
                eyelidColor = c._EyelidBlack;
                deathColor = c._deadMaterial;
                armMaterial = armMaterialBlack;
            }
            else if (PlayerTeam == 2)
            {
                myColor = c._PlayerWhite;
                otherColor = c._PlayerBlack;
                eyelidColor = c._EyelidWhite;
                deathColor = c._deadMaterial;
                armMaterial = armMaterialWhite;
            }

            swordShadeMat = new Material(c._swordShadeMaterial);
            transpMat = new Material(c._transpMaterial);
            transpMat.color = myColor.color;
            transpMat.SetColor("_Color", myColor.color);

            // Applies the colours to the body, world model, all clothes slots, both swords,
            // eyelids and the shuriken arm. Every model_Clothes entry must already exist.
            GetComponent<Renderer>().material = myColor;
            model.GetComponent<Renderer>().material = myColor;
            for (int i = 0; i < model_Clothes.Length; i++)
            {
                model_Clothes[i].GetComponent<Renderer>().material = myColor;
            }

            model_sword.GetComponent<Renderer>().material = myColor;
            player_sword.GetComponent<Renderer>().material = swordShadeMat;
            player_sword.GetComponent<Renderer>().material.SetColor("_Color", myColor.color);
            player_sword.GetComponent<Renderer>().material.SetColor("_OccludeColor", deathColor.color);
            Eyelid1.GetComponent<Renderer>().material = eyelidColor;
            Eyelid2.GetComponent<Renderer>().material = eyelidColor;

            sherukinArmModel.GetComponent<Renderer>().material = armMaterial;

            // The highlighter starts at its empty position.
            if (sword_highlighter)
            {
                this.sword_highlighter.localPosition = h_lightPosNone;
            }
        }
    }

    public int returnSnareCount()
    {
        return sherukin.sherukinCount;
    }

    public void SetDeathModifiers(Modifier modifier)
    {
        var deathMods = deathDummy.GetComponent<ModifierManager>();
        deathMods.SetModifier(modifier, playerInfo);
    }
    #endregion

    #region Setup Methods

    private void SetComponentReferences()
    {
        // GameScript References
        GM = GameManager.Instance; CM = GM.CM;
        // These lookups rely on children named exactly "CombatTrigger", "GroundTrigger",
        // "SlopeTrigger" and, under the ghost, "Cube". A missing one throws here in Awake.
        m_rigidbody = GetComponent<Rigidbody>();

        playerCollider = GetComponent<CapsuleCollider>();
        combatTrigger = transform.FindChild("CombatTrigger");
        combatCallback = combatTrigger.GetComponent<CombatCallback>();
        GroundTrigger = transform.FindChild("GroundTrigger").GetComponent<CollisionCallback>();
        SlopeTrigger = transform.FindChild("SlopeTrigger").GetComponent<CollisionCallback>();
        // The combat trigger's size and offset come from the GameManager's precision setting.
        // updatePrecision can reapply it later.
        combatTrigger.localPosition = GM.getCombatTriggerPosition();
        combatTrigger.localScale = GM.getCombatTriggerScale();

        // The ghost's renderer stays hidden until a non-final death turns it on.
        Renderer ghostShader = ghost.transform.FindChild("Cube").GetComponent<Renderer>();
        ghostShader.enabled = false;
    }

    private void InitializeValues()
    {
        // Configuration References
        PlayerTeam = PlayerTeamBitMask.GetTeamIndex(playerInfo.ID);
        // The bitmask's team index is turned into 1 or 2 (index 0 becomes team 1). The opponent is
        // always the other number.
        PlayerTeam = (PlayerTeam == 0) ? 1 : 2;
        oppntTeam = (PlayerTeam == 1) ? 2 : 1;

        // Initialize State Variables
        isAlive = true;

        // Capsule casts reach 0.5 units from the player collider, against obstacleMask, with their
        // ends 0.185 of the collider height above and below its centre.
        surroundingsCheck = new SurroundingsCheck(playerCollider, 0.185f, obstacleMask, 0.5f);

        leftTrigger_value = 0;

        // PlayerPrefs.GetInt returns 0 for a missing key, so feathers stay off unless 1 was
        // stored.
        isFeathers = PlayerPrefs.GetInt("kFeathers") == 1;

        lastWallJumpVector = Vector2.zero;

        // Initialize Static Collection
        if (spawnTransforms == null)
        {
            // Only the first player to initialise collects the spawn points. The capacity is the
            // player count, but every tagged object found is added.
            GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("Respawn");
            spawnTransforms = new List<Transform>(GameSettings.PlayerCount.value);

            for (int i = 0; i < spawnPoints.Length; ++i)
            {
                spawnTransforms.Add(spawnPoints[i].transform);
            }
        }
    }

    private void SetupCamera()
    {
        // Setup Camera
        mainCamObj = transform.FindChild("Main Camera").gameObject;
        // The weapon and team cameras are children of the main camera and must keep the names
        // "WeaponCamera" and "TeamCamera".
        main_cam = mainCamObj.GetComponent<Camera>();
        sherukinReticle.SetActive(false);

        w_cam = mainCamObj.transform.FindChild("WeaponCamera").gameObject;
        t_camObj = mainCamObj.transform.FindChild("TeamCamera").gameObject;
        t_cam = t_camObj.GetComponent<Camera>();
        // Hidden at start. The three- and four-player branches below size it but leave its object
        // inactive, so it draws only after something activates it.
        t_camObj.SetActive(false);

        // these may not be needed...
        mouseLook = mainCamObj.GetComponent<SimpleSmoothMouseLook>();
        // The default sensitivity and FOV are saved here. UpdateCameraMovementEffects scales from
        // them and returns to them.
        defaultSensitivityX = mouseLook.sensitivity.x;
        defaultSensitivityY = mouseLook.sensitivity.y;
        defaultFOV = main_cam.fieldOfView;

        // Eyelid width follows the viewport shape for each player count: 2.7 for one player, 1.5
        // for two, 3.44 for three or four.
        int numPlayers = GameSettings.PlayerCount.value;

        // One and two players get no team-camera setup.
        if (numPlayers == 1) //one player eyelids
        {
            Eyelid1.transform.localScale = new Vector3(2.7f, 1f, 1f);
            Eyelid2.transform.localScale = new Vector3(2.7f, 1f, 1f);
        }
        else if (numPlayers == 2) //two player eyelids
        {
            Eyelid1.transform.localScale = new Vector3(1.5f, 1f, 1f);
            Eyelid2.transform.localScale = new Vector3(1.5f, 1f, 1f);
        }
        else if (numPlayers == 3)
        {
            Eyelid1.transform.localScale = new Vector3(3.44f, 1f, 1f);
            Eyelid2.transform.localScale = new Vector3(3.44f, 1f, 1f);

            if (playerInfo.ID == 0)
            {
                //make 3rd person view smaller
                t_cam.rect = new Rect(0f, 0.5f, 0.5f, 0.5f);
                // The culling mask adds the teammate's model layer. The index (ID + 2) % 4 + 1
                // gives P3 for ID 0, P1 for ID 2 and P2 for ID 3; ID 1 names P4 directly. The & 31
                // keeps the shift within a 32-bit mask. NameToLayer returns -1 for an unknown
                // name, and -1 & 31 becomes layer 31.
                t_cam.cullingMask |= 1 << (LayerMask.NameToLayer("P" + ((playerInfo.ID + 2) % 4 + 1) + "PlayerModel") & 31); 
                // RenderWithShader renders this camera once, right now, with the team shader
                // replacing materials by their "RenderType" tag.
                t_cam.RenderWithShader(TeamShader, "RenderType");

                t_camObj.SetActive(false);
                t_cam.enabled = true;

                //This sets the eyelids when 3 players
                if (MatchManager.Instance.getDisabledPlayer() == 2)
                {
                    // In a three-player game where player 2 is the disabled slot, player 0 gets
                    // the narrower two-player eyelids.
                    Eyelid1.transform.localScale = new Vector3(1.5f, 1f, 1f);
                    Eyelid2.transform.localScale = new Vector3(1.5f, 1f, 1f);
                    t_cam.rect = new Rect(0f, 0.5f, 0.5f, 0.5f);
                }
            }
            // Viewport quadrants: ID 0 top-left, ID 1 top-right, ID 2 bottom-left, ID 3
            // bottom-right. Each is half the screen in both directions.
            if (playerInfo.ID == 1)
            {
                //Third person view on right

                t_cam.rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                t_cam.cullingMask |= 1 << (LayerMask.NameToLayer("P" + 4 + "PlayerModel") & 31);
                t_cam.RenderWithShader(TeamShader, "");

                t_camObj.SetActive(false);
                t_cam.enabled = true;
            }
            if (playerInfo.ID == 2)
            {
                t_cam.rect = new Rect(0f, 0f, 0.5f, 0.5f);
                t_cam.cullingMask |= 1 << (LayerMask.NameToLayer("P" + ((playerInfo.ID + 2) % 4 + 1) + "PlayerModel") & 31);
                t_cam.RenderWithShader(TeamShader, "");

                t_camObj.SetActive(false);
                t_cam.enabled = true;
            }
            if (playerInfo.ID == 3)
            {
                t_cam.rect = new Rect(0.5f, 0f, 0.5f, 0.5f);
                t_cam.cullingMask |= 1 << (LayerMask.NameToLayer("P" + ((playerInfo.ID + 2) % 4 + 1) + "PlayerModel") & 31);
                t_cam.RenderWithShader(TeamShader, "RenderType");

                t_camObj.SetActive(false);
                t_cam.enabled = true;
            }
        }
        else if (numPlayers == 4)
        {
            // The four-player setup matches the three-player one for each ID, without the
            // disabled-player adjustment.
            Eyelid1.transform.localScale = new Vector3(3.44f, 1f, 1f);
            Eyelid2.transform.localScale = new Vector3(3.44f, 1f, 1f);

            if (playerInfo.ID == 0)
            {
                //make 3rd person view smaller
                t_cam.rect = new Rect(0f, 0.5f, 0.5f, 0.5f);
                t_cam.cullingMask |= 1 << (LayerMask.NameToLayer("P" + ((playerInfo.ID + 2) % 4 + 1) + "PlayerModel") & 31);
                t_cam.RenderWithShader(TeamShader, "RenderType");

                t_camObj.SetActive(false);
                t_cam.enabled = true;
            }
            if (playerInfo.ID == 1)
            {
                //Third person view on right

                t_cam.rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                t_cam.cullingMask |= 1 << (LayerMask.NameToLayer("P" + 4 + "PlayerModel") & 31);
                t_cam.RenderWithShader(TeamShader, "");

                t_camObj.SetActive(false);
                t_cam.enabled = true;
            }
            if (playerInfo.ID == 2)
            {
                t_cam.rect = new Rect(0f, 0f, 0.5f, 0.5f);
                t_cam.cullingMask |= 1 << (LayerMask.NameToLayer("P" + ((playerInfo.ID + 2) % 4 + 1) + "PlayerModel") & 31);
                t_cam.RenderWithShader(TeamShader, "");

                t_camObj.SetActive(false);
                t_cam.enabled = true;
            }
            if (playerInfo.ID == 3)
            {
                t_cam.rect = new Rect(0.5f, 0f, 0.5f, 0.5f);
                t_cam.cullingMask |= 1 << (LayerMask.NameToLayer("P" + ((playerInfo.ID + 2) % 4 + 1) + "PlayerModel") & 31);
                t_cam.RenderWithShader(TeamShader, "RenderType");

                t_camObj.SetActive(false);
                t_cam.enabled = true;
            }
        }
    }

    private void SetupAnimation()
    {
        // Animation References
        sword_animator = AnimationHelper.GetComponent<Animator>();
        // The model animator must be on a child named "Model".
        modelAnimator = transform.FindChild("Model").GetComponent<Animator>();
    }

    private void WaitForMatchStart()
    {
        canMove = false;
        // Started by name. One second later, MatchStartup allows movement and reapplies the
        // first-person sword's shaded material.
        StartCoroutine("MatchStartup");
    }

    private IEnumerator MatchStartup()
    {
        yield return new WaitForSeconds(1.0f);
        canMove = true;
        player_sword.GetComponent<Renderer>().material = swordShadeMat;
        player_sword.GetComponent<Renderer>().material.SetColor("_Color", myColor.color);
        player_sword.GetComponent<Renderer>().material.SetColor("_OccludeColor", deathColor.color);
    }
    #endregion Setup Methods

    #region Input Events
    /// <summary>
    /// Asks the GameManager every frame which pad belongs to this player. A result of -1 keeps
    /// whatever device was stored before, so a player keeps its last pad.
    /// </summary>
    void GetController()
    {
        int padNum;

        if (GM != null)
        {
            padNum = GM.getPlayersControlNum(playerInfo.ID);
            if (padNum != -1)
            {
                indevice = GM.getPlayersController(padNum);
            }
        }

        else
        {
            padNum = -1;
            
            if(padNum != -1)
            {
                if (padNum == -2)
                {
                    this.gameObject.SetActive(false);
                    this.enabled = false;
                }
                else
                {
                    indevice = CM.PadIsConnected(playerInfo.ID) ? CM.GetDeviceByStickID(padNum) : null;
                }
            }
            else
            {
                indevice = CM.PadIsConnected(playerInfo.ID) ? CM.GetDeviceByStickID(playerInfo.ID) : null;
            }
        }
    }

    /// <summary>
    /// Copies the device's sticks, buttons and triggers into the input fields. Without a device,
    /// every field keeps its last value.
    /// </summary>
    void GetInput()
    {
        if (indevice != null)
        {
            input_leftStick_x = indevice.GetAxis(ChambaraInput.InputType.LeftStickX);
            input_leftStick_y = indevice.GetAxis(ChambaraInput.InputType.LeftStickY);
            input_rightStick_x = indevice.GetAxis(ChambaraInput.InputType.RightStickX);

            // In Endless mode, before the tutorial's first pass is complete, inputs unlock by
            // tutorial stage. Stage 2 or above allows jump and Action3. Stage 3 or above adds the
            // right trigger and both bumpers. Only stage 4 adds the left trigger, quick turn and
            // Action2. Locked inputs keep their earlier values.
            if (GM.mode == GameManager.GameMode.Endless && !(UICam.GetComponent<TutorialUIController>().completedTutorialFirstPass))
            {
                if(UICam.GetComponent<TutorialUIController>().State >= 2)
                {
                    action3_wasPressed = indevice.GetKeyDown(ChambaraInput.InputType.Action3);
                    action1_wasPressed = indevice.GetKeyDown(ChambaraInput.InputType.Action1);
                    action1_wasReleased = indevice.GetKeyUp(ChambaraInput.InputType.Action1);
                }
                
                if(UICam.GetComponent<TutorialUIController>().State >= 3) 
                {
                    rightTrigger = indevice.GetAxis(ChambaraInput.InputType.RightTrigger);
                    rightTrigger_wasPressed = indevice.GetKeyDown(ChambaraInput.InputType.RightTrigger);
                    rightTrigger_wasReleased = indevice.GetKeyUp(ChambaraInput.InputType.RightTrigger);
                    lastRightTrigger = rightTrigger;
                    rightBumper_wasPressed = indevice.GetKey(ChambaraInput.InputType.RightBumper);
                    rightBumper_wasReleased = indevice.GetKeyUp(ChambaraInput.InputType.RightBumper);
                    leftBumper_down = indevice.GetKeyDown(ChambaraInput.InputType.LeftBumper);
                    leftBumper_wasPressed = indevice.GetKey(ChambaraInput.InputType.LeftBumper);
                }
                if(UICam.GetComponent<TutorialUIController>().State == 4)
                {
                    leftTrigger_value = indevice.GetAxis(ChambaraInput.InputType.LeftTrigger);
                    action4_wasPressed = indevice.GetKeyDown(ChambaraInput.InputType.Action4);
                    action2_wasPressed = indevice.GetKey(ChambaraInput.InputType.Action2);
                    action2_wasReleased = indevice.GetKeyUp(ChambaraInput.InputType.Action2);
                }
            }
            else
            {
                // lastRightTrigger is saved before rightTrigger is read again below, so the
                // short-slash test can see the trigger dropping between frames.
                lastRightTrigger = rightTrigger;
                leftTrigger_value = indevice.GetAxis(ChambaraInput.InputType.LeftTrigger);
                input_leftStick_x = indevice.GetAxis(ChambaraInput.InputType.LeftStickX);
                input_leftStick_y = indevice.GetAxis(ChambaraInput.InputType.LeftStickY);
                input_rightStick_x = indevice.GetAxis(ChambaraInput.InputType.RightStickX);
                action1_wasPressed = indevice.GetKeyDown(ChambaraInput.InputType.Action1);
                action1_wasReleased = indevice.GetKeyUp(ChambaraInput.InputType.Action1);
                action2_wasPressed = indevice.GetKey(ChambaraInput.InputType.Action2);
                action2_wasReleased = indevice.GetKeyUp(ChambaraInput.InputType.Action2);
                action3_wasPressed = indevice.GetKeyDown(ChambaraInput.InputType.Action3);
                action4_wasPressed = indevice.GetKeyDown(ChambaraInput.InputType.Action4);
                
                rightTrigger_wasPressed = indevice.GetKeyDown(ChambaraInput.InputType.RightTrigger);
                rightTrigger_wasReleased = indevice.GetKeyUp(ChambaraInput.InputType.RightTrigger);
                rightBumper_wasPressed = indevice.GetKey(ChambaraInput.InputType.RightBumper);
                rightBumper_wasReleased = indevice.GetKeyUp(ChambaraInput.InputType.RightBumper);
                
                rightTrigger = indevice.GetAxis(ChambaraInput.InputType.RightTrigger);

                leftBumper_down = indevice.GetKeyDown(ChambaraInput.InputType.LeftBumper);
                leftBumper_wasPressed = indevice.GetKey(ChambaraInput.InputType.LeftBumper);
            }
        }
    }

    void GetLeftStickInput()
    {               
        // Pushing forward on a ramp turns gravity back on so the player can leave the ramp. Any
        // other stick position turns it off so the player stays put on the slope.
        holdForward = (input_leftStick_y > 0) ? true : false;
        if (holdForward)
        {
            if (onRamp)
            {
                GetComponent<Rigidbody>().useGravity = true;
            }
            holdForward = true;

            // Footsteps start only on the ground, and at most once per 0.3 second window.
            if (Grounded && step)
            {
                StartCoroutine("WaitForFootSteps");
            }
        }
        else
        {
            if (onRamp)
            {
                GetComponent<Rigidbody>().useGravity = false;
            }
        }

        //AnimatorManagement        
        dirMoving = handleAnimationMath(input_leftStick_x, input_leftStick_y);
        float sc = walkSpeed / 9;
        if (dirMoving == 1)
            sc *= -1;
        // The animator gets the raw stick axes; handleAnimationMath only records the dominant
        // direction in dirMoving.
        modelAnimator.SetFloat("MoveDirection", input_leftStick_x);
        modelAnimator.SetFloat("Speed", input_leftStick_y);
    }

    void GetRightStickInput()
    {
        modelAnimator.SetFloat("TurnDirection", input_rightStick_x);
    }

    /// <summary>
    /// Takes the signs from its arguments and the sizes from the stored stick fields, then returns
    /// the dominant direction: 0 forward, 1 back, 2 right, 3 left, with ties counting as forward.
    /// For example, (0.3, -0.8) has the larger Y, which is negative, so it returns 1.
    /// </summary>
    int handleAnimationMath(float xValue, float yValue)
    {
        bool isNegativeX = false;
        bool isNegativeY = false;
        
        if (xValue < 0)
            isNegativeX = true;
        if (yValue < 0)
            isNegativeY = true;

        xValue = Mathf.Abs(input_leftStick_x);
        yValue = Mathf.Abs(input_leftStick_y);

        //Top Case
        if (yValue > xValue)
        {
            if (!isNegativeY)
                return 0;
            else
                return 1;
        }
        else if (xValue > yValue)
        {
            if (!isNegativeX)
                return 2;
            else
                return 3;
        }
        else
            return 0;
    }

    void UpdateSquish()
    {
        float squish = squashBody.transform.localScale.y;
        // Springs the body's Y scale toward 1. Velocity kicks from landings and attacks make it
        // overshoot and settle.
        Springy.Spring(ref squish, ref springVelocity, targetValue, 0.125f, 15f, Time.deltaTime);
        // X and Z are set to 2 minus Y, so squashing to a Y of 0.8 widens the body to 1.2.
        squashBody.transform.localScale = new Vector3(2-squish, squish, 2-squish); //preserving volume
    }

    /// <summary>
    /// Holding Action2 forces full closure (1), and releasing it sets 0. Otherwise the left-trigger
    /// axis from GetInput decides. The eyelids use unscaled time so they still move in slow motion.
    /// At full closure they sit at ±0.27 instead of ±1.26, and the FOV drops by 23 degrees.
    /// </summary>
    void CloseEyes()
    {
        if (!finalHitWin && !snared)
        {
            if (action2_wasPressed)
            {
                leftTrigger_value = 1;
            }
            else if (action2_wasReleased)
            {
                leftTrigger_value = 0;
            }

            Eyelid1.transform.localPosition = Vector3.Lerp(Eyelid1.transform.localPosition, new Vector3(0,
                                                                                                        1.26f - leftTrigger_value * 0.99f,
                                                                                                        Eyelid1.transform.localPosition.z), Time.unscaledDeltaTime * 13);
            Eyelid2.transform.localPosition = Vector3.Lerp(Eyelid2.transform.localPosition, new Vector3(0,
                                                                                                        -1.26f + leftTrigger_value * 0.99f,
                                                                                                        Eyelid2.transform.localPosition.z), Time.unscaledDeltaTime * 13);
            //Regular FOV -squintFOV
            squintFOV = leftTrigger_value * -23;
        }
        else
        {
            // After winning the final hit, or while snared, the eyelids snap fully open and the
            // squint is removed.
            Eyelid1.transform.localPosition = new Vector3(0, 1.26f, Eyelid1.transform.localPosition.z);
            Eyelid2.transform.localPosition = new Vector3(0, -1.26f, Eyelid2.transform.localPosition.z);
            squintFOV = 0;
        }

        // Only an exact 1 counts as closed, so a partly pressed trigger does not earn the blind
        // achievement.
        if (leftTrigger_value == 1)
        {
            eyesClosed = true;
        }
        else
        {
            eyesClosed = false;
        }
    }

    /// <summary>
    /// Below a height of -100 the player kills itself through Suicide, which also handles being
    /// invulnerable.
    /// </summary>
    void HandleSuicide()
    {
        if (gameObject.transform.position.y <= -100)
        {
            Suicide();
        }
    }

    void ThrowSherukin(Vector3 trajectory)
    {
        sherukin.Throw(trajectory, playerInfo.ID, main_cam.transform);
    }

    void changeSherukinUIMaterial(Material newMat)
    {
    }

    /// <summary>
    /// Handles jumping, then the shuriken release and aim, then the right trigger or bumper
    /// choosing between dash, release slash and short slash. The aim and release steps share
    /// sherukinUILerpTimer, so their order within the frame matters.
    /// </summary>
    void DoInputActions()
    {
        // When no jump is requested, the animator's ControlState is reset to 0 every frame.
        if (action1_wasPressed && !clashing && !IsFrozen)
        { 
            Jump();
        }
        else
        {
            modelAnimator.SetInteger("ControlState", 0);
        }

        // During the follow-through, a ray of 3 units from the camera against the Obstacle layer
        // checks for a close wall; trigger colliders are ignored. If a wall is found, the else
        // branch ends the release at once, and no throw happens if that occurs before the halfway
        // point.
        if (isReleasingSherukin)
        {
            modelAnimator.SetInteger("AttackState", 4);
            GM = GameManager.Instance; CM = GM.CM;
            LayerMask mask = 1 << LayerMask.NameToLayer("Obstacle");
            RaycastHit hit = new RaycastHit();
            Boolean hitResult = Physics.Raycast(new Ray(main_cam.transform.position, main_cam.transform.forward.normalized), out hit, 3.0f, mask);
            if (hit.collider != null)
            {
                if (hit.collider.isTrigger)
                {
                    hitResult = false;
                }
            }
            if ((sherukinUILerpTimer < sherukinReleaseLerpTimerMax) && (!hitResult))
            {
                sherukinUIArm.transform.position = Vector3.Lerp(aimSherukinUITransform.position, sherukinFollowThroughTransform.position, (float)sherukinUILerpTimer / sherukinReleaseLerpTimerMax);
                sherukinUIArm.transform.rotation = Quaternion.Slerp(aimSherukinUITransform.rotation, sherukinFollowThroughTransform.rotation, (float)sherukinUILerpTimer / sherukinReleaseLerpTimerMax);
                sherukinUILerpTimer += Time.deltaTime;
                // The shuriken is thrown once, when the lerp passes half the release time (0.05
                // seconds by default). Hiding the model first stops a second throw on later
                // frames.
                if (sherukinUILerpTimer > sherukinReleaseLerpTimerMax / 2 && sherukinUIModel.activeSelf)
                {
                    sherukinUIModel.SetActive(false);
                    ThrowSherukin(main_cam.transform.forward);
                }
            }
            else
            {
                // At the end of the follow-through, or when blocked, the arm model reappears and
                // lowers back to rest over sherukinLoadLerpTimerMax seconds.
                isReleasingSherukin = false;
                sherukinHeld = false;
                sherukinUILerpTimer = 0;
                sherukinUIModel.SetActive(true);
                StartCoroutine(LowerShurikenArm(Convert.ToSingle(sherukinLoadLerpTimerMax)));
            }
        }

        // A fresh bumper press allows aiming again after a cancel and plays the prep sound.
        if (leftBumper_down)
        {
            restartShuriken = false;
            AudioManager.PostEvent("Play_sfx_blade_prep", this.gameObject);
        }

        // Aiming needs the bumper held, no snare, no release playing, no pending cancel and at
        // least one shuriken. While aiming, walking and jumping are slower (6 and 3).
        if ((leftBumper_wasPressed) && (!snared) && (!isReleasingSherukin) && (!restartShuriken) && (sherukin.sherukinCount > 0))
        {
            modelAnimator.SetInteger("AttackState", 3);
            sherukinHeld = true;
            sherukinReticle.SetActive(true);
            sherukinReticle.GetComponent<ReticuleManager>().LoadState();
            sherukinUIArm.layer = LayerMask.NameToLayer("Default");
            sherukinUILerpTimer += Time.deltaTime;
            walkSpeed = 6;
            jumpBuff = 3;
            // Vector3.Lerp clamps its t value, so once the timer passes the load time the arm
            // simply stays at the aim pose.
            sherukinUIArm.transform.position = Vector3.Lerp(originalSherukinUITransform.position, aimSherukinUITransform.position, (float)(sherukinUILerpTimer / sherukinLoadLerpTimerMax));
            if (sherukinUILerpTimer < sherukinLoadLerpTimerMax)
            {
                sherukinUIArm.transform.rotation = Quaternion.Slerp(originalSherukinUITransform.rotation, aimSherukinUITransform.rotation, (float)(sherukinUILerpTimer / sherukinLoadLerpTimerMax));
                // Aiming starts after 40% of the load time: 0.28 seconds by default.
                if (sherukinUILerpTimer > sherukinLoadLerpTimerMax * 0.4f)
                    Aiming = true;
            }
            else
            {
                // A fully loaded arm locks to the aim pose and the reticle shows as ready.
                sherukinReticle.GetComponent<ReticuleManager>().ReadyState();
                sherukinUIArm.transform.position = aimSherukinUITransform.position;
                sherukinUIArm.transform.rotation = aimSherukinUITransform.rotation;
            }
        }
        else if (sherukinHeld)
        {
            // Letting go early (with at most 0.2 seconds left of the load, so 0.5 seconds or less
            // by default) or being snared cancels the throw. Otherwise release begins.
            if (snared || (sherukinUILerpTimer <= sherukinLoadLerpTimerMax - 0.2))
            {
                modelAnimator.SetInteger("AttackState", 0);
                CancelShuriken();
                walkSpeed = 9;
                jumpBuff = 5;
            }
            else
            {
                sherukinUILerpTimer = 0;
                sherukinReticle.GetComponent<ReticuleManager>().soundPlayed = false;
                sherukinReticle.SetActive(false);

                sherukinHeld = false;
                walkSpeed = 9;
                jumpBuff = 5;
                isReleasingSherukin = true;
                Aiming = false;
            }
            // Uses unscaled time, so the release lerp starts from a small positive value even in
            // slow motion.
            sherukinUILerpTimer += Time.unscaledDeltaTime;
        }

        dashActivationTime = 0.2f;
        deadZoneTrigger = 0.6f;
        // triggerTimer is reset whenever the right trigger is pressed or released or the bumper is
        // released, so each press is timed from zero.
        float fullTrigger = 0.98f;
        // Check starting trigger 
        if (rightTrigger_wasPressed || rightTrigger_wasReleased || rightBumper_wasReleased)
        {
            //Reset time waited on dash 
            triggerTimer = 0;
        }

        // Update time waited holding down on trigger 
        if (rightTrigger > rightTriggerThreshold && rightTrigger >= deadZoneTrigger || rightBumper_wasPressed)
        {
            // Because && binds tighter than ||, the timer grows when the trigger is past both the
            // threshold and the 0.6 dead zone, or whenever the bumper is held.
            triggerTimer += Time.deltaTime;
        }

        //Check if it satisfies the condition of being full or partially full, partial being held a certain amt
        bool isDash = (rightTrigger > fullTrigger) || (triggerTimer > dashActivationTime);
        //checks if there was only a short time to hit the shurikin motion
        bool isShortSlash = action3_wasPressed
            || ((lastRightTrigger > rightTrigger && triggerTimer < dashActivationTime) && rightTrigger < deadZoneTrigger) 
            || (rightBumper_wasReleased && triggerTimer < dashActivationTime);

        // The dash flag is set by a trigger pressed beyond 0.98 or a hold longer than 0.2 seconds;
        // for example, a trigger at 0.7 held 0.25 seconds dashes. A short slash comes from
        // Action3, a trigger dropping below 0.6 within 0.2 seconds, or a bumper released within
        // 0.2 seconds. Whichever fires, the timer restarts here.
        if (isDash || isShortSlash)
        {
            triggerTimer = 0;
        }

        // A dash starts only when none is running, the cooldown is over, and the player is not
        // clashing, air-dashing or frozen. Attacking ends post-respawn invulnerability. At the end
        // of a match, GameEndPlayerScript's throw runs instead.
        if (isDash && !(Dashing || DashCooldown || clashing || wasAirDashing || IsFrozen))
        {   
            if (!isEnding)
            {
                if (isInvulnerable)
                {
                    EndInvuln();
                }
                StartDashing();
            }
            else
            {
                gameObject.GetComponent<GameEndPlayerScript>().StartThrow();
            }
        }

        // Releasing the trigger (with the bumper not held) or releasing the bumper ends a dash
        // that has passed minDashTime and has not yet slashed, and starts a slash.
        if ((rightTrigger < rightTriggerThreshold && !rightBumper_wasPressed || rightBumper_wasReleased)
            && dashTimer > minDashTime && Dashing && !clashing && !hasAttacked && !isEnding)
        {
            StopDashing();
            StartSlash();
        }

        // A short slash starts a 0.8 cooldown, which at 0.25 per second takes 0.8 seconds to
        // clear.
        if (isShortSlash && !(Dashing || DashCooldown || clashing || wasAirDashing || snared))
        {
            if (isInvulnerable)
            {
                EndInvuln();
            }
            StopDashing(0.8f);
            StartShortSlash();
        }
        else
        {
            canShortSlash = false;
        }
    }

    /// <summary>
    /// Each frame moves the arm from where it currently is toward its rest pose by
    /// elapsed/lowerTime. Because the start point keeps moving, the motion eases out. It stops
    /// early if aiming resumes, and it does not move the arm when no shuriken is left.
    /// </summary>
    private IEnumerator LowerShurikenArm(float lowerTime)
    {
        float dTime = 0.0f;
        while(dTime<lowerTime)
        {
            if (sherukinHeld == true)
            {
                break;
            }
            Camera wCam = w_cam.GetComponent<Camera>();
            if(sherukin.sherukinCount > 0)
            {
                sherukinUIArm.transform.position = Vector3.Lerp(sherukinUIArm.transform.position, originalSherukinUITransform.position, (dTime / lowerTime));
                sherukinUIArm.transform.rotation = Quaternion.Slerp(sherukinUIArm.transform.rotation, originalSherukinUITransform.rotation, (dTime / lowerTime));
            }
            dTime += Time.deltaTime;
            yield return null;
        }
    }

    void DoQuickTurn()
    {
        if (action4_wasPressed && !IsFrozen)
        {
            AudioManager.PostEvent("Play_sfx_turn", this.gameObject);
            // Turns 180 degrees toward the side the right stick points to, or the other way when
            // the stick is not pushed right. It also opens a one-second window for the quick-turn
            // achievement.
            mouseLook.StartQuickTurn((input_rightStick_x > 0) ? 180 : -180);
            quickTurnTimer = 1;
        }
    }

    void CancelShuriken()
    {
        Aiming = false;
        // Acts only when aiming had started. The arm lowers over as long as the aim had run, so a
        // short aim returns quickly.
        if (sherukinUILerpTimer > 0 )
        {
            sherukinHeld = false;
            restartShuriken = true;
            sherukinReticle.GetComponent<ReticuleManager>().soundPlayed = false;
            sherukinReticle.SetActive(false);
            StartCoroutine(LowerShurikenArm(Convert.ToSingle(sherukinUILerpTimer)));
            sherukinUILerpTimer = 0;
        }
    }
    #endregion Input Events

    #region Player State Methods
    void UpdateWallColliders()
    {
        // Four capsule casts (forward, back, right, left) check for a nearby wall. || stops at the
        // first hit, and that wall's normal stays in checkNormal. When none hit, the last call
        // leaves checkNormal at zero.
        if (surroundingsCheck.CheckDirection(transform.forward, out checkNormal) ||
            surroundingsCheck.CheckDirection(-transform.forward, out checkNormal) ||
            surroundingsCheck.CheckDirection(transform.right, out checkNormal) ||
            surroundingsCheck.CheckDirection(-transform.right, out checkNormal))
        {
            onWall = true;
        }
        else
        {
            onWall = false;
        }
    }

    void HandleGrounded()
    {
        // Allow for wall jump only when just landed
        if (Grounded)
        {
            // Starts another fadeFallSound on every grounded frame and ends any air dash.
            StartCoroutine("fadeFallSound");
            if (wasAirDashing)
            {
                wasAirDashing = false;
            }
        }
    }

    /// <summary>
    /// The ground trigger sets Grounded. Time spent off the ground is added up for the jump grace
    /// period. WasGrounded is then set from Grounded after SetGrounded has run, so inside
    /// SetGrounded it still holds the previous frame's value, which lets landing effects fire only
    /// on the first grounded frame.
    /// </summary>
    void IsGrounded()
    {
        modelAnimator.SetBool("IsGrounded", GroundTrigger.IsColliding());
        switch (GroundTrigger.IsColliding())
        {
            case true:
                SetGrounded(true);
                break;
            case false:
                if (!Dashing)
                {
                    modelAnimator.SetInteger("ControlState", 1);
                }
                Grounded = false;
                // deltaTime is already scaled by timeScale, so this count runs slower than game
                // time during slow motion.
                timeSinceGrounded += Time.deltaTime * Time.timeScale;
                break;
        }

        //Needed to fix a state transitioning bug in the animator
        WasGrounded = Grounded;
        OnSlope = SlopeTrigger.IsColliding();
        modelAnimator.SetBool("OnSlope", OnSlope);
        if (GroundTrigger.IsColliding() || OnSlope)
            modelAnimator.SetBool("OnSlopeOrGround", true);
        else
            modelAnimator.SetBool("OnSlopeOrGround", false);
    }

    /// <summary>
    /// Runs on every grounded frame. CheckLargeFall and the timeSinceGrounded reset happen every
    /// time; rumble, sounds, spring kicks and dust only on the first grounded frame.
    /// </summary>
    void SetGrounded(bool setGrounded)
    {
        if (setGrounded)
        {
            Grounded = true;
            lastWallJumpVector = Vector2.zero;
            CheckLargeFall();
            if (!WasGrounded)
            {
                StartCoroutine("SetRumble");
                AudioManager.PostEvent("Play_sfx_land", this.gameObject);
                AudioManager.PostEvent("Stop_sfx_falling", this.gameObject);
                // The camera dips by the landing speed times 0.9375: a landing at -20 units per
                // second gives -18.75.
                cameraHeightSpringVelocity = lastVelocity.y * 2.5f * 0.5f * 0.75f;
                // The body squash also follows landing speed: -20 gives -5, limited to the range
                // -15 to 0.
                springVelocity = Mathf.Clamp(lastVelocity.y * 0.25f, -15f, 0.0f);
                GameObject jump = Instantiate(jumpEffect, transform.position + new Vector3(0, -1.2f, 0), Quaternion.identity) as GameObject;
                var p = jump.GetComponent<GroundedEffectsLogic>();
                p.SetColor(myColor.color);
            }
            timeSinceGrounded = 0.0f;
        }
        else
        {
            Grounded = false;
        }
    }

    void HandleWallAndGroundOverride()
    {
        // Ensure momentum after landing
        if (Grounded)
        {
            wallOverride = true;
        }

        // Disable wall reset until finished jumping 
        if (wallOverride)
        {
            // wallOverride is cleared by touching a new wall or by being on the ground.
            if ((onWall && !wasOnWall) || Grounded)
            {
                wallOverride = false;
            }
        }

        // Do same for player wall jumping
        if (playerWallOverride)
        {
            if ((onPlayerWall && !wasOnPlayerWall) || Grounded)
            {
                playerWallOverride = false;
            }
        }

        // groundedOverride clears itself after 0.25 seconds of accumulated deltaTime.
        if (groundedOverride)
        {
            groundedOverrideTimer += Time.deltaTime;
            if (groundedOverrideTimer > 0.25f)
            {
                groundedOverrideTimer = 0.0f;
                groundedOverride = false;
            }
        }
    }

    /// <summary>
    /// Marks the apex: the first frame in the air when vertical velocity turns negative after being
    /// positive starts the falling sound. lastYVelocity is updated only until that happens.
    /// </summary>
    void IsFalling()
    {
        if (!Grounded && !falling)
        {
            if (m_rigidbody.velocity.y < 0 && lastYVelocity > 0 && !falling)
            {
                AudioManager.PostEvent("Play_sfx_falling", this.gameObject);
                falling = true;
            }
            else
            {
                lastYVelocity = m_rigidbody.velocity.y;
            }
        }
    }

    /// <summary>
    /// Accumulates fall time, which CheckLargeFall reads on landing.
    /// </summary>
    void Falling()
    {
        if (falling)
        {
            if (TempF)
            {
                TempF = false;
            }
            fallTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Turns stick input into a world-space direction from the body's forward and right vectors.
    /// Each axis is clamped to ±0.85 and then divided by 0.85, so 85% deflection already gives full
    /// speed. The total is limited to length 1: (0.85, 0.85) becomes (1, 1) and is then cut to
    /// length 1.
    /// </summary>
    void ApplyInputVelocity()
    {
        desiredVelocity = Vector3.zero;

        Vector2 stickVector = new Vector2(input_leftStick_x, input_leftStick_y);

        float clampMax = 0.85f;

        stickVector = new Vector2(
            Mathf.Clamp(stickVector.x, -clampMax, clampMax),
            Mathf.Clamp(stickVector.y, -clampMax, clampMax));

        desiredVelocity += new Vector3(transform.forward.x * stickVector.y * (1f / clampMax),
                                       0,
                                       transform.forward.z * stickVector.y * (1f / clampMax));
        desiredVelocity += new Vector3(transform.right.x * stickVector.x * (1f / clampMax),
                                       0,
                                       transform.right.z * stickVector.x * (1f / clampMax));

        desiredVelocity = Vector3.ClampMagnitude(desiredVelocity, 1);
    }

    /// <summary>
    /// On the ground, velocity lerps toward the walking target. In the air, steering is added on
    /// top of the current velocity. A dash overrides velocity with its own direction and speed.
    /// When not dashing, speed limits apply. acceleration is 10, and the lerps use unscaled time.
    /// </summary>
    void UpdateCharacterVelocity()
    {
        Vector3 velocity = new Vector3(0f, m_rigidbody.velocity.y, 0f);
        if (velocity.y < -maxFallSpeed)
        {
            velocity = new Vector3(0f, -maxFallSpeed, 0f);
        }

        if (Grounded || OnSlope)
        {
            // The target is capped fall speed plus direction times (walkSpeed + walkSpeedBuff),
            // all scaled by dashCooldownTimer. For example, full forward at cooldown 1 gives 13
            // units per second; at 0.5 it gives 6.5, and the vertical part is halved too.
            Vector3 input = ((velocity + desiredVelocity * (walkSpeed + walkSpeedBuff)) * dashCooldownTimer);
            m_rigidbody.velocity = Vector3.Lerp(m_rigidbody.velocity, input, Time.unscaledDeltaTime * acceleration);
        }
        else
        {
            if (!wasAirDashing)
            {
                Vector3 result = m_rigidbody.velocity;
                // In the air, each frame adds 0.55 of the input direction (scaled by cooldown) to
                // the current horizontal velocity and lerps toward that.
                result.x += desiredVelocity.x * 0.55f * dashCooldownTimer;
                result.z += desiredVelocity.z * 0.55f * dashCooldownTimer;
                m_rigidbody.velocity = Vector3.Lerp(m_rigidbody.velocity, result, Time.unscaledDeltaTime * acceleration);

                // lerpAll is only used to set fallSpeedParam from its vertical part.
                lerpAll = Vector3.Lerp(m_rigidbody.velocity, 
                                       new Vector3((m_rigidbody.velocity.x + desiredVelocity.x * 0.55f) * dashCooldownTimer,
                                                   m_rigidbody.velocity.y,
                                                   (m_rigidbody.velocity.z + desiredVelocity.z * 0.55f) * dashCooldownTimer), 
                                       Time.unscaledDeltaTime * acceleration);
                fallSpeedParam = lerpAll.y;
            }
        }

        //after wall run stuff
        if (Grounded && !WasGrounded)
        {
            // On the first grounded frame the horizontal velocity from the frame before is
            // restored, so landing keeps the momentum the lerp would otherwise start to cut.
            GetComponent<Rigidbody>().velocity = new Vector3(lastVelocity.x, GetComponent<Rigidbody>().velocity.y, lastVelocity.z);
        }

        if (Dashing)
        {
            // Looking upward while dashing forces an air dash along the camera, even from the
            // ground.
            if (mainCamObj.transform.forward.y > 0)
            {
                Grounded = false;
                groundedOverride = false;
            }

            dashTimer += Time.deltaTime;

            // On the ground, or just after a jump, the dash follows the body's flat forward at 25
            // + dashSpeedBuff. Because the check below depends only on Grounded, an airborne dash
            // then overrides this with the camera's direction.
            if (Grounded || groundedOverride)
            {
                m_rigidbody.velocity = transform.forward * (25f + dashSpeedBuff);
            }

            if (!Grounded)
            {
                m_rigidbody.velocity = mainCamObj.transform.forward * (25f + dashSpeedBuff);
            }

            // A dash held past maxDashTime ends on its own and slashes if it has not already.
            if (dashTimer > maxDashTime)
            {
                StopDashing();
                if (!hasAttacked)
                    StartSlash();
            }
        }
        else if (!Dashing)
        {
            // When not dashing, each horizontal axis is limited to ±150 and falling is limited to
            // 50 units per second.
            if (m_rigidbody.velocity.x > maxXZVelocity)
                m_rigidbody.velocity = new Vector3(maxXZVelocity, m_rigidbody.velocity.y, m_rigidbody.velocity.z);
            if (m_rigidbody.velocity.x < -maxXZVelocity)
                m_rigidbody.velocity = new Vector3(-maxXZVelocity, m_rigidbody.velocity.y, m_rigidbody.velocity.z);
            if (m_rigidbody.velocity.z > maxXZVelocity)
                m_rigidbody.velocity = new Vector3(m_rigidbody.velocity.x, m_rigidbody.velocity.y, maxXZVelocity);
            if (m_rigidbody.velocity.z < -maxXZVelocity)
                m_rigidbody.velocity = new Vector3(m_rigidbody.velocity.x, m_rigidbody.velocity.y, -maxXZVelocity);

            if (m_rigidbody.velocity.y < -maxYVelocityBeforeDash)
                m_rigidbody.velocity = new Vector3(m_rigidbody.velocity.x, -maxYVelocityBeforeDash, m_rigidbody.velocity.z);
        }

        if (wasAirDashing)
        {
            // Air-dash damping: each frame lerps toward the current horizontal velocity plus a
            // little steering, reduced by 6% on X and 10% on Z.
            m_rigidbody.velocity = Vector3.Lerp(m_rigidbody.velocity,
                                                new Vector3((m_rigidbody.velocity.x + desiredVelocity.x * 0.88f) * 0.94f,
                                                            m_rigidbody.velocity.y,
                                                           (m_rigidbody.velocity.z + desiredVelocity.z * 0.9f) * 0.9f),
                                                Time.unscaledDeltaTime * acceleration);
        }
    }

    /// <summary>
    /// Picks one camera mode per frame in this order: dashing, aiming, short slash, default. Each
    /// lerps the FOV of the main and team cameras, and in some modes the weapon camera, toward its
    /// own target. Slerping two vectors that lie on the X axis only changes their length, so each
    /// works as a plain lerp of the FOV.
    /// </summary>
    void UpdateCameraMovementEffects()
    {
        if (Dashing)
        {
            Vector3 result = Vector3.Slerp(new Vector3(main_cam.fieldOfView, 0, 0), new Vector3(defaultFOV + deltaFOV, 0, 0), Time.deltaTime * 6);
            main_cam.fieldOfView = result.x;
            t_cam.fieldOfView = result.x;
            // Dashing widens the view by deltaFOV (40) and lowers look sensitivity to 2/3
            // horizontally and 1/2 vertically.
            mouseLook.sensitivity.x = defaultSensitivityX / 1.5f;
            mouseLook.sensitivity.y = defaultSensitivityY / 2;
        }
        else if (Aiming)
        {
            Camera wCam = w_cam.GetComponent<Camera>();

            // With fewer than three players, aiming zooms in by 12 degrees instead of 20.
            if(MM.player_count < 3)
            {
                cameraFOVShurikenDelta = -12;
            }
            Vector3 result = Vector3.Slerp(new Vector3(main_cam.fieldOfView, 0, 0), new Vector3(defaultFOV + cameraFOVShurikenDelta, 0, 0), Time.deltaTime * 6);
            main_cam.fieldOfView = result.x;
            wCam.fieldOfView = result.x;
            t_cam.fieldOfView = result.x;
        }
        else if (shortslashing)
        {
            Vector3 hlAdjust = Vector3.Slerp(new Vector3(main_cam.fieldOfView, 0, 0), new Vector3(defaultFOV + deltaFOV / 1.5f, 0, 0), Time.deltaTime * 3);
            main_cam.fieldOfView = hlAdjust.x;
            t_cam.fieldOfView = hlAdjust.x;
            // A short slash pitches the camera 45 degrees down at rate 2.5. The look sensitivity
            // is not changed in this mode.
            mainCamObj.transform.localRotation = Quaternion.Slerp(mainCamObj.transform.localRotation, Quaternion.Euler(45, 0, 0), 2.5f * Time.deltaTime);
        }
        else
        {
            Camera wCam = w_cam.GetComponent<Camera>();
             leanVector = new Vector3(0.0f, 0, 0);
            // The default mode returns to the base FOV minus any squint, lerping the weapon camera
            // faster (rate 15) than the others.
            Vector3 result = Vector3.Slerp(new Vector3(main_cam.fieldOfView, 0, 0), new Vector3(defaultFOV + squintFOV, 0, 0), Time.deltaTime * 10);
            main_cam.fieldOfView = result.x;
            t_cam.fieldOfView = result.x;
            wCam.fieldOfView = Vector3.Slerp(new Vector3(wCam.fieldOfView, 0, 0), new Vector3(defaultFOV + squintFOV, 0, 0), Time.deltaTime * 15).x;
            //Normal camera head lean
            mainCamObj.transform.localRotation = Quaternion.Slerp(mainCamObj.transform.localRotation, Quaternion.Euler(leanVector), leanRate * Time.deltaTime);
            // Sensitivity is restored only in the default mode. Aiming keeps whatever values the
            // last mode set.
            mouseLook.sensitivity.x = defaultSensitivityX;
            mouseLook.sensitivity.y = defaultSensitivityY;
        }
    }

    /// <summary>
    /// Runs each frame while dead and the game is not paused. It hides the shuriken UI, closes the
    /// eyelids, hides the model and starts the camera orbit once the eyelids are nearly shut. About
    /// 0.33 seconds after death (10/30) it restores time and stops vibration, and about 0.43
    /// seconds after (10/23) it turns on ghost control. Both timed steps need a device.
    /// </summary>
    void HandleIsDead()
    {
        if (!isAlive && !GM.pauseManager.paused)
        {
            sherukinHeld = false;
            sherukinReticle.SetActive(false);
            sherukinUIArm.SetActive(false);
            sherukinUIArm.transform.position = originalSherukinUITransform.position;
            sherukinUIArm.transform.rotation = originalSherukinUITransform.rotation;
            respawnTimer += Time.deltaTime;
            respawnFrame++;

            modelAnimator.SetBool("isAlive", false);

            Eyelid1.transform.localPosition = Vector3.Lerp(Eyelid1.transform.localPosition, new Vector3(0, 0.26f,Eyelid1.transform.localPosition.z), Time.deltaTime * 20);
            Eyelid2.transform.localPosition = Vector3.Lerp(Eyelid2.transform.localPosition, new Vector3(0, -0.26f, Eyelid2.transform.localPosition.z), Time.deltaTime * 20);

            // The eyelids approach ±0.26. Once the top one is within 0.001 of that while still
            // active, the world model is hidden and the camera orbits.
            if (Eyelid1.transform.localPosition.y < 0.261f && Eyelid1.activeSelf)
            {
                model.SetActive(false);
                model_sword.SetActive(false);
                myStars.SetActive(false);
                clashing = false;
                mainCamObj.transform.GetComponent<CameraOrbit>().StartTracking();
            }

            if (respawnTimer > timeUntilRespawn / 30.0f && indevice != null)
            {
                Time.timeScale = 1f;
                SetVibration(0);
            }

            if (respawnTimer > timeUntilRespawn / 23.0f && indevice != null)
            {
                modelAnimator.SetBool("isAlive", true);
                squashBody.transform.localScale = new Vector3(1f, 1f, 1f);
                ghost.GetComponent<GhostControl>().enabled = true;
                Eyelid1.SetActive(false);
                Eyelid2.SetActive(false);
                player_sword.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs only after respawn: alive, still invulnerable, and the match not over. Alpha is
    /// invulnTimer / (2.5 - 1), so the model becomes fully opaque at 1.5 seconds. Invulnerability
    /// then lasts until 2.5 seconds.
    /// </summary>
    void HandleRespawnFadeIn()
    {
        if (!IsMatchEnd && isInvulnerable && isAlive)
        {
            invulnTimer += Time.deltaTime;
            numSmoke = 0;
            var c = new Color(myColor.color.r, myColor.color.g, myColor.color.b, invulnTimer / (maxInvulnTime - 1)); // dumb hack for poor design

            this.model.GetComponent<Renderer>().material.SetColor("_Color", c);
            this.model_sword.GetComponent<Renderer>().material.SetColor("_Color", c);
            this.player_sword.GetComponent<Renderer>().material.SetColor("_Color", c);

            if (invulnTimer > maxInvulnTime)
            {
                EndInvuln();
            }
        }
    }

    /// <summary>
    /// Replaces the transparent respawn materials with the opaque team ones. It does nothing once
    /// the match has ended, so every player stays invulnerable from then on.
    /// </summary>
    void EndInvuln()
    {
        if (!IsMatchEnd)
        {
            invulnTimer = 0;
            isInvulnerable = false;
            this.model.GetComponent<Renderer>().material = myColor;
            this.model_sword.GetComponent<Renderer>().material = myColor;
            this.player_sword.GetComponent<Renderer>().material = swordShadeMat;
            player_sword.GetComponent<Renderer>().material.SetColor("_Color", myColor.color);
            player_sword.GetComponent<Renderer>().material.SetColor("_OccludeColor", deathColor.color);
        }
    }

    void HandleIsFinalHit()
    {
        // The loser's eyelids lerp toward closed but are turned off in the same frame, so only one
        // step of that lerp shows.
        if (finalHitLoss)
        {
            Eyelid1.transform.localPosition = Vector3.Lerp(Eyelid1.transform.localPosition, new Vector3(0, 0.26f, Eyelid1.transform.localPosition.z), Time.deltaTime * 3);
            Eyelid2.transform.localPosition = Vector3.Lerp(Eyelid2.transform.localPosition, new Vector3(0, -0.26f, Eyelid2.transform.localPosition.z), Time.deltaTime * 3);

            Eyelid1.SetActive(false);
            Eyelid2.SetActive(false);
        }

        // Check for final hit win and finish it out
        if (finalHitWin)
        {
            // The winning team's viewport grows to full width, and in three- or four-player games
            // so does its teammate's if teammatesCam is set. In a three-player game without a
            // teammate camera, the height also grows toward 1 each frame while staying anchored to
            // the top of the screen.
            if (PlayerTeam == 1)
            {
                float width = 1;
                Rect fullScreen = new Rect(0, 0, 1, 1);
                if (GameSettings.PlayerCount.value == 3 && teammatesCam == null)
                {
                    float height = Mathf.Lerp(mainCamObj.GetComponent<Camera>().rect.height, 1, Time.deltaTime);
                    fullScreen = new Rect(mainCamObj.GetComponent<Camera>().rect.x, 1 - height, width, height);
                }
                mainCamObj.GetComponent<Camera>().rect = fullScreen;
                w_cam.GetComponent<Camera>().rect = fullScreen;

                if (GameSettings.PlayerCount.value == 4 || GameSettings.PlayerCount.value == 3)
                {
                    // Set teammate's camera to do the same
                    if (teammatesCam != null)
                    {
                        Rect tRect = new Rect(teammatesCam.rect.x, teammatesCam.rect.y, width, teammatesCam.rect.height);
                        teammatesCam.rect = tRect;
                        teammatesWCam.rect = tRect;
                    }
                }
            }
            else if (PlayerTeam == 2)
            {
                float width = 1;
                Rect fullScreen = new Rect(0, 0, 1, 1);
                if (GameSettings.PlayerCount.value == 3 && teammatesCam == null)
                {
                    float height = Mathf.Lerp(mainCamObj.GetComponent<Camera>().rect.height, 1, Time.deltaTime);
                    fullScreen = new Rect(1 - width, 1 - height, width, height);
                }
                mainCamObj.GetComponent<Camera>().rect = fullScreen;
                w_cam.GetComponent<Camera>().rect = fullScreen;

                if (GameSettings.PlayerCount.value == 4 || GameSettings.PlayerCount.value == 3)
                {
                    // Set teammate's camera to do the same
                    if (teammatesCam != null)
                    {
                        Rect tRect = new Rect(1-width, teammatesCam.rect.y, width, teammatesCam.rect.height);
                        teammatesCam.rect = tRect;
                        teammatesWCam.rect = tRect;
                    }
                }
            }
        }
    }

    float DistanceToGround()
    {
        // A sphere the size of the collider's radius is cast straight down from half the scale
        // below centre. It reports the distance to the first hit, or -1 if nothing is below.
        var pos = new Vector3(this.transform.position.x, this.transform.position.y - this.transform.localScale.y / 2f, this.transform.position.z);
        Ray ray = new Ray(pos, Vector3.down);
        float radius = playerCollider.radius;
        RaycastHit hit;
        if (Physics.SphereCast(ray, radius, out hit))
        {
            return hit.distance;
        }
        else
        {
            return -1;
        }
    }

    void PlayJumpEffect(bool failedWallJump)
    {
        modelAnimator.SetInteger("ControlState", 1);
        // Dust appears for a jump from the ground when the effect is loaded, or for any wall jump,
        // unless the wall jump was refused.
        if ((jumpEffect != null && Grounded) || onWall)
        {
            if (!failedWallJump)
            {
                GameObject jump = Instantiate(jumpEffect, this.transform.position + new Vector3(0, -1.2f, 0), Quaternion.identity) as GameObject;
                var p = jump.GetComponent<GroundedEffectsLogic>();
                p.SetColor(myColor.color);
            }
        }
    }

    /// <summary>
    /// First checks whether a wall jump is allowed: the first one, or a wall whose normal differs
    /// from the last by more than 135 degrees. Then it applies a slope or ground jump, and then a
    /// wall jump; both can happen in the same call. Jump impulses are scaled by dashCooldownTimer
    /// squared, so jumping at a cooldown of 0.6 gives 0.36 × 25 = 9.
    /// </summary>
    void Jump()
    {
        // can's repeatedly wall jump from same location
        canWallJump = false;

        var curWallJumpVector = new Vector2(checkNormal.x, checkNormal.z);

        var angle = Vector2.Angle(curWallJumpVector, lastWallJumpVector);
        if (angle > minAngleDiffForWallJump || lastWallJumpVector == Vector2.zero)
        {
            canWallJump = true;
        }

        // A refused wall jump, still in the air against a wall, suppresses the dust and jump
        // sounds.
        bool failedWallJump = !Grounded && onWall && !canWallJump;

        // Ground jump (incl ramps)
        if (OnSlope)
        {
            // On a slope, the push follows the surface normal from a downward capsule cast.
            // groundedOverride is set so a dash right after stays level.
            Vector3 normal;
            surroundingsCheck.CheckDirection(Vector3.up * -1, out normal);

            groundedOverride = true;
            m_rigidbody.velocity += normal * (20.0f + jumpBuff) * dashCooldownTimer * dashCooldownTimer;

            if (!failedWallJump && normal != Vector3.zero)
            {
                PlayJumpEffect(failedWallJump);
                AudioManager.PostEvent("Play_sfx_jump", this.gameObject);
            }
        }
        else if (!OnSlope && timeSinceGrounded <= 0.33333333f / 2)
        {
            // The flat-ground jump applies only while vertical velocity is negative, within 1/6 of
            // a second of last touching the ground.
            if (m_rigidbody.velocity.y < 0)
            {
                m_rigidbody.velocity += Vector3.up * (20.0f + jumpBuff) * dashCooldownTimer * dashCooldownTimer;
                AudioManager.PostEvent("Play_sfx_jump", this.gameObject);
                PlayJumpEffect(failedWallJump);
            }
        }

        // Wall jump
        if (!Grounded && onWall)
        {
            // A wall jump replaces all velocity with 25 up (17 + walljumpHeightBuff) plus 8.5 away
            // from the wall, tilts the camera with a random roll, and opens the FlyBird window.
            if (canWallJump)
            {
                groundedOverride = true;
                m_rigidbody.velocity = Vector3.zero;
                m_rigidbody.velocity += Vector3.up * (17.0f + walljumpHeightBuff);
                m_rigidbody.velocity += checkNormal * 8.5f;

                if (!failedWallJump)
                {
                    AudioManager.PostEvent("Play_sfx_walljump", this.gameObject);
                    PlayJumpEffect(failedWallJump);
                }

                mainCamObj.transform.localRotation = Quaternion.Slerp(mainCamObj.transform.localRotation, Quaternion.Euler(2, 0, UnityEngine.Random.Range(-3.0f, 3.0f) * 6), leanRate * Time.deltaTime);
                springVelocity = 10f;
                wallJumpTimer = 1.0f;
            }
            // Recorded even when the wall jump was refused, so the next wall must differ from this
            // one.
            lastWallJumpVector = curWallJumpVector;
        }
    }

    /// <summary>
    /// Enters the dash: clears hasAttacked so a slash can follow, puts both animators into their
    /// dash states, and cancels any shuriken aim.
    /// </summary>
    void StartDashing()
    {
        canDash = true;

        sword_animator.SetBool("reset", false);
        Dashing = true;
        hasAttacked = false;

        sword_animator.SetBool("attack", false);
        sword_animator.SetBool("dashing", true);
        modelAnimator.SetInteger("AttackState", 2);
        CancelShuriken();
        AudioManager.PostEvent("Play_sfx_attack_oc", this.gameObject);
    }

    /// <summary>
    /// The cooldown for a normal swing is 0.3 * (maxDashTime - dashTimer) / (maxDashTime -
    /// minDashTime) + 0.5. With the defaults, a full 0.7-second dash gives 0.5 (2 seconds to
    /// recover) and a dash released at 0.25 gives 0.8 (0.8 seconds).
    /// </summary>
    void StopDashing()
    {
        sword_animator.SetBool("dashing", false);

        //This gets the adjusted cooldown time only for a normal sword swing
        float cdTime = .3f * (maxDashTime - dashTimer) / (maxDashTime - minDashTime) + 0.5f;
        StopDashing(cdTime);
    }

    /// <summary>
    /// Ends the slash window: marks the attack as done, drops any target, resets the combat
    /// trigger's single target and collision flag, allows the swing sound again, and squashes the
    /// body.
    /// </summary>
    void EndSlash()
    {
        slashing = false;
        shortslashing = false;
        slashTimer = 0;
        hasAttacked = true;
        sword_animator.SetBool("dashing", false);
        hitOpponent = null;
        hasCollided = false;
        combatCallback.target = null;
        combatCallback.collision = false;
        slashSound = true;
        springVelocity = -8;
    }

    void StopDashing(float cooldownTime, bool isSnared = false)
    {
        modelAnimator.SetInteger("AttackState", 5);
        Dashing = false;
        DashCooldown = true;
        // The snare flag is replaced on every stop, so a normal stop ends an active snare's
        // effects.
        snared = isSnared;

        ColorSwitcher c = GM.GetComponent<ColorSwitcher>();

        // A snare turns the body, clothes, world sword and shuriken arm the dead colour, shows the
        // stars, resets the sword animator, rumbles and punches the screen. The arm gets a new
        // material copy so the shared arm material is not tinted.
        if (snared)
        {
            StartCoroutine("SetRumbleSnare");
            model.GetComponent<Renderer>().material = c._deadMaterial;
            myStars.SetActive(true);
            sword_animator.SetBool("reset", true);
            sword_animator.SetBool("dashing", false);
            sword_animator.SetBool("attack", false);
            for (int i = 0; i < model_Clothes.Length; i++)
            {
                model_Clothes[i].GetComponent<Renderer>().material = c._deadMaterial;
            }
            model_sword.GetComponent<Renderer>().material = c._deadMaterial;

            sherukinArmModel.GetComponent<Renderer>().material = new Material(armMaterial);
            sherukinArmModel.GetComponent<Renderer>().material.SetColor("_Color", c._deadMaterial.color);

            myScreenPunch.PunchScreen();
        }

        // Cooldown restarts from the given value. HandleDashCooldown raises it back to 1 at 0.25
        // per second.
        dashCooldownTimer = cooldownTime;
        dashTimer = 0;

        // Stopping on a ramp counts as grounded again and ends any air dash.
        if (onRamp)
        {
            SetGrounded(true);
            wasAirDashing = false;
        }
    }

    /// <summary>
    /// Raises the cooldown by 0.25 per second. Vibration stops at 0.85 unless clashing. While
    /// snared, speed stays at 4 and jump at 3. At 1 everything returns to normal: colours, speed,
    /// jump, and the end of cooldown. Clothes tagged "ShurikinArm" keep their own material.
    /// </summary>
    void HandleDashCooldown()
    {
        //Cooldown on dashing, no dash for a brief period of time
        if (DashCooldown)
        {
            dashCooldownTimer += Time.deltaTime * 0.25f;

            if (dashCooldownTimer >= 0.85f && !clashing)
            {
                SetVibration(0.0f);
            }

            if (snared)
            {
                walkSpeed = 4;
                jumpBuff = 3f;
            }

            if (dashCooldownTimer >= 1.0f)
            {
                snared = false;
                myStars.SetActive(false);
                model.GetComponent<Renderer>().material = myColor;
                for (int i = 0; i < model_Clothes.Length; i++)
                {
                    if (!model_Clothes[i].tag.Equals("ShurikinArm"))
                    {
                        model_Clothes[i].GetComponent<Renderer>().material = myColor;
                    }
                }
                walkSpeed = 9;
                jumpBuff = 5f;
                DashCooldown = false;
                WasShortSlashing = false;
                dashCooldownTimer = 1.0f;
                AudioManager.PostEvent("Play_sfx_cooldown", this.gameObject);
                this.model_sword.GetComponent<Renderer>().material = myColor;
                sherukinArmModel.GetComponent<Renderer>().material = armMaterial;
            }
        }
    }

    void HandleClashing()
    {
        // Runs while clashing, alive and not paused.
        if (clashing && !GM.pauseManager.paused && isAlive)
        {
            clashTimer += Time.deltaTime;
            // Velocity is the knockback direction times clashSpeed on the horizontal plane, plus
            // the player's own walking input, so players can steer while pushed back.
            m_rigidbody.velocity = new Vector3(clashDirection.x * clashSpeed, m_rigidbody.velocity.y, clashDirection.z * clashSpeed) + desiredVelocity * (walkSpeed + walkSpeedBuff);

            // The clash ends once the squared length of the knockback vector, including current
            // vertical speed, is 3 or less, or after 8 seconds.
            if ((new Vector3(clashDirection.x * clashSpeed, m_rigidbody.velocity.y, clashDirection.z * clashSpeed).sqrMagnitude <= 3 && isAlive) || clashTimer > maxClashTime)
            {
                clashing = false;
                hitOpponent = null;
                SetVibration(0);
            }

            // On the ground, knockback decays at 50 per second (one second from 50 to 0), leaves
            // up to 30 smoke puffs in both team colours, and shakes the camera in proportion to
            // clashSpeed. In the air it decays at 25 per second and only rolls the camera.
            if (Grounded)
            {
                clashSpeed -= Time.unscaledDeltaTime * 50;

                if (clashSpeed < 0)
                {
                    clashSpeed = 0;
                }

                if (numSmoke < 30)
                {
                    GameObject clashSmoke = Instantiate(ClashSmokePrefab, transform.position - new Vector3(0, 0.8f, 0), Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360))) as GameObject;
                    clashSmoke.GetComponent<Renderer>().materials[0].color = myColor.color;
                    clashSmoke.GetComponent<Renderer>().materials[1].color = otherColor.color;
                    numSmoke++;
                }
                mainCamObj.transform.localRotation = Quaternion.Slerp(mainCamObj.transform.localRotation, Quaternion.Euler(clashSpeed * 2, 0, UnityEngine.Random.Range(-3.0f, 3.0f) * clashSpeed), leanRate * Time.unscaledDeltaTime);
            }
            else
            {
                clashSpeed -= Time.unscaledDeltaTime * 25;

                if (clashSpeed < 0)
                {
                    clashSpeed = 0;
                }

                mainCamObj.transform.localRotation = Quaternion.Slerp(mainCamObj.transform.localRotation, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-2.0f, 2.0f) * clashSpeed), leanRate * Time.unscaledDeltaTime);
            }
        }
    }

    /// <summary>
    /// Closes the footstep gate for 0.3 seconds.
    /// </summary>
    IEnumerator WaitForFootSteps()
    {
        step = false;
        yield return new WaitForSeconds(0.3f);
        step = true;
    }

    /// <summary>
    /// A full slash after a dash: cancels aiming, plays the sword attack, and gives the body an
    /// upward squash kick.
    /// </summary>
    void StartSlash()
    {
        slashing = true;
        WasShortSlashing = false;
        CancelShuriken();
        sword_animator.SetBool("dashing", false);
        sword_animator.SetBool("attack", true);
        springVelocity = 5f;
    }

    /// <summary>
    /// A short slash sets canShortSlash for this frame and uses the animator trigger "short_attack"
    /// instead of the attack bool.
    /// </summary>
    void StartShortSlash()
    {
        canShortSlash = true;
        slashing = true;
        shortslashing = true;
        WasShortSlashing = true;
        modelAnimator.SetInteger("AttackState", 1);
        CancelShuriken();
        sword_animator.SetBool("dashing", false);
        sword_animator.SetTrigger("short_attack");
        springVelocity = -5f;
    }

    /// <summary>
    /// While slashing, takes at most one target per frame from the front of the combat trigger's
    /// list and keeps it in hitOpponent until EndSlash. Scarecrows of either team are destroyed and
    /// scored, props are pushed, and players either clash or die. The slash ends early on a kill or
    /// clash, and otherwise after maxSlashTime.
    /// </summary>
    void HandleSlash()
    {
        if (slashing)
        {
            // The swing sound plays once per slash and is allowed again by EndSlash.
            if (slashSound) { AudioManager.PostEvent("Play_sfx_attack_om", this.gameObject); slashSound = false; }

            if (endTest && isFeathers)
            {
                featherPool.SpawnFastFeathers(10, transform.position + new Vector3(0, 1.5f, 0), transform.forward, deathColor);
            }
            if (combatCallback.targets.Count > 0)
            {
                hitOpponent = combatCallback.targets[0];
                combatCallback.targets.RemoveAt(0);
            }
            if (hitOpponent != null)
            {
                // A scarecrow tagged for either team counts. In Timed mode a replacement of the
                // same kind spawns for the opponent team; in other modes the scarecrow is removed
                // from the match score. Either way this object is destroyed.
                if (hitOpponent.gameObject.tag.Equals("Scarecrow" + oppntTeam) || hitOpponent.gameObject.tag.Equals("Scarecrow" + PlayerTeam))
                {
                    AudioManager.PostEvent("Play_sfx_sword_"+ myMods.myModifier.sword.ToString(), this.gameObject);
                    AudioManager.PostEvent("Play_sfx_featherBurst_" + myMods.myModifier.featherBurst.ToString(), this.gameObject); 
                    StartCoroutine("SetRumbleSnare");
                    NumHits++;

                    // Feathers appear only with two or fewer players, or with four or more.
                    if (isFeathers && MM.UI.player_count <= 2)
                    {
                        featherPool.SpawnFastFeathers(10, transform.position + new Vector3(0, 0.5f, 0), transform.forward, deathColor);
                    }
                    else if(isFeathers && MM.UI.player_count >= 4)
                    {
                        featherPool.SpawnFastFeathers(7, hitOpponent.transform.position + new Vector3(0, 0.5f, 0), transform.forward, deathColor);
                    }

                    if (GM.mode == GameManager.GameMode.Timed)
                    {
                        if (hitOpponent.gameObject.name == "ScarecrowHopper")
                        {
                            MM.SpawnHopperScarecrow(1, oppntTeam);
                        }
                        else
                        {
                            MM.SpawnStationaryScarecrow(1, oppntTeam);
                        }
                    }
                    else
                    {
                        EliminateScarecrowUpdateScore();
                    }
                    Destroy(hitOpponent.gameObject);
                }

                else if (hitOpponent.gameObject.name.Contains("Soccer") || hitOpponent.gameObject.name.Contains("sherukin"))
                {
                    // Balls and shurikens get a small impulse along this player's forward.
                    hitOpponent.GetComponent<Rigidbody>().AddForce(gameObject.transform.forward, ForceMode.Impulse);
                }
                else if (hitOpponent.gameObject.tag == "Player")
                {
                    // Slashed another player
                    var target = hitOpponent.GetComponent<CharacterControllerChambara>();

                    //are we clashing or other player in dash or slash
                    if (target.hitOpponent != null || (hasCollided && target.Dashing || target.slashing || target.isInvulnerable))
                    {
                        //are these players on the same team
                        if (target.PlayerTeam != this.PlayerTeam)
                        {
                            // Each player is pushed away from the other and against its own
                            // facing, with the vertical part halved. The two directions are mirror
                            // images.
                            clashDirection = new Vector3(transform.position.x - hitOpponent.transform.position.x - transform.forward.x, ((transform.position.y - hitOpponent.transform.position.y - transform.forward.y) * 0.5f), transform.position.z - hitOpponent.transform.position.z - transform.forward.z).normalized;

                            target.clashDirection = new Vector3(hitOpponent.transform.position.x - transform.position.x - hitOpponent.transform.forward.x, ((hitOpponent.transform.position.y - transform.position.y - hitOpponent.transform.forward.y) * 0.5f), hitOpponent.transform.position.z - transform.position.z - hitOpponent.transform.forward.z).normalized;

                            // the target is now clashing, so the hit check below is skipped
                            target.Clash();
                            // Both players clash and end their slashes. Because the target is now
                            // clashing, the kill check below is skipped for this hit. Both players
                            // receive the Chambara achievement.
                            target.EndSlash();
                            Clash();
                            EndSlash();
                            AudioManager.PostEvent("Play_sfx_block", this.gameObject);
                            GM.achievementManager.AwardAchievementToUser(GM.getPlayersControlNum(this.playerInfo.ID), Achievement.Chambara);
                            GM.achievementManager.AwardAchievementToUser(GM.getPlayersControlNum(target.playerInfo.ID), Achievement.Chambara);
                        }
                    }

                    //are these players completely different teams
                    if (target.hitOpponent != gameObject && !target.clashing && target.PlayerTeam != this.PlayerTeam &&
                        target.isAlive && !target.isInvulnerable && this.isAlive && !target.IsFrozen)
                    {
                        // A kill needs both players on different teams and alive, the target
                        // neither clashing, invulnerable nor frozen, and the target not already
                        // locked onto this player.
                        AudioManager.PostEvent("Play_sfx_sword_" + myMods.myModifier.sword.ToString(), this.gameObject);
                        AudioManager.PostEvent("Play_sfx_featherBurst_" + myMods.myModifier.featherBurst.ToString(), this.gameObject);
                        TC.gotHit = true;
                        // Only the None, Timed and Endless modes handle kills here. In other modes
                        // the hit still produces feathers, vibration and EndSlash.
                        if (GM.mode == GameManager.GameMode.None || 
                            GM.mode == GameManager.GameMode.Timed || 
                            GM.mode == GameManager.GameMode.Endless)
                        {
                            // At match point, the final hit must win
                            if ((PlayerTeam == 1 && MM.player1_score == MM.victory_num - 1) ||
                                (PlayerTeam == 2 && MM.player2_score == MM.victory_num - 1))
                            {
                                // At match point (one point short of victory_num) the hit is
                                // final: the target dies with isFinal set, match-point displays
                                // turn off, and achievements are checked before this player starts
                                // the victory sequence.
                                hitOpponent.GetComponent<CharacterControllerChambara>().Kill(true, main_cam.gameObject, this.gameObject);
                                MM.DisableMatchPoints();

                                if (eyesClosed)
                                {
                                    GM.achievementManager.AwardAchievementToUser(GM.getPlayersControlNum(this.playerInfo.ID), Achievement.BlindSamurai);
                                }
                                if (wallJumpTimer>0)
                                {
                                    GM.achievementManager.AwardAchievementToUser(GM.getPlayersControlNum(this.playerInfo.ID), Achievement.FlyBird);
                                }
                                if(quickTurnTimer>0)
                                {
                                    GM.achievementManager.AwardAchievementToUser(GM.getPlayersControlNum(this.playerInfo.ID), Achievement.EyesOnTheBackOfYourHead);
                                }

                                // In three- and four-player games every existing player gets
                                // SetMatchEnd, which makes them invulnerable.
                                if (GameSettings.PlayerCount.value == 4)
                                {
                                    for (int i = 0; i < 4; i++)
                                    {
                                        var p = PlayerManager.Instance.playerObjects[i];
                                        if (p != null)
                                        {
                                            p.GetComponent<CharacterControllerChambara>().SetMatchEnd();
                                        }
                                    }
                                }
                                if (GameSettings.PlayerCount.value == 3)
                                {
                                    for (int i = 0; i < 4; i++)
                                    {
                                        var p = PlayerManager.Instance.playerObjects[i];
                                        if (p != null)
                                        {
                                            p.GetComponent<CharacterControllerChambara>().SetMatchEnd();
                                        }
                                    }
                                }

                                StartCoroutine("WaitForFinalHitWin");
                                // Set after the coroutine starts, so the winner cannot be killed
                                // during the slow motion.
                                isInvulnerable = true;
                            }
                            else
                            {
                                // Two points short, the hit brings this team to match point:
                                // MatchPoint(2) in four-player games, MatchPoint(1) otherwise.
                                if ((PlayerTeam == 1 && MM.player1_score == MM.victory_num - 2) ||
                                    (PlayerTeam == 2 && MM.player2_score == MM.victory_num - 2))
                                {
                                    if (GameSettings.PlayerCount.value == 4)
                                    {
                                        MM.GetComponent<MatchManager>().MatchPoint(2);
                                    }
                                    else
                                    {
                                        MM.GetComponent<MatchManager>().MatchPoint(1);
                                    }
                                }

                                if (isFeathers)
                                {
                                    featherPool.SpawnFeathers(75, hitOpponent.transform.position + new Vector3(0, 0.5f, 0), deathColor);
                                }
                                hitOpponent.GetComponent<CharacterControllerChambara>().Kill(main_cam.gameObject);

                                if (eyesClosed)
                                {
                                    GM.achievementManager.AwardAchievementToUser(GM.getPlayersControlNum(this.playerInfo.ID), Achievement.BlindSamurai);
                                }
                                if (wallJumpTimer > 0)
                                {
                                    GM.achievementManager.AwardAchievementToUser(GM.getPlayersControlNum(this.playerInfo.ID), Achievement.FlyBird);
                                }
                                if (quickTurnTimer > 0)
                                {
                                    GM.achievementManager.AwardAchievementToUser(GM.getPlayersControlNum(this.playerInfo.ID), Achievement.EyesOnTheBackOfYourHead);
                                }
                                // After a normal kill, this player's cooldown is set to 0.7. If
                                // the cooldown is running, it finishes (1 - 0.7) / 0.25 = 1.2
                                // seconds later.
                                dashCooldownTimer = 0.7f;
                            }
                            // During a final hit the effects wait 0.25 seconds.
                            StartCoroutine(DoHitEffect(hitOpponent.transform.position, inFinalHit ? 0.25f : 0));
                        }
                        if (isFeathers)
                        {
                            StartCoroutine(FeatherPaint(transform.forward, hitOpponent.transform.position + new Vector3(0, 0.5f, 0), inFinalHit ? 0.25f : 0));
                        }
                        if (indevice != null)
                        {
                            SetVibration(0.15f);
                        }
                        EndSlash();
                    }
                }
            }
            // only end the slash if the player missed their hits.
            slashTimer += Time.deltaTime;
            // A slash that hits nothing ends after 0.2 seconds.
            if (slashTimer > maxSlashTime)
            {
                EndSlash();
            }
        }
    }

    // Conditions for jumping from the ground during swing.
    public bool canJump()
    {
        // True on the ground, on a slope, or against a wall whose angle allows a wall jump, and
        // false while clashing or frozen.
        if (!clashing && !IsFrozen)
        {
            if (Grounded ||
                OnSlope ||
                (!Grounded && onWall && canWallJump))
            {
                return true;
            }
        }
        return false;
    }

    public bool getCanShortSlash()
    {
        return canShortSlash;
    }

    public bool getCanDash()
    {
        return canDash;
    }

    /// <summary>
    /// Sets canDash and returns the new value.
    /// </summary>
    public bool setDash(bool d)
    {
        return canDash = d;
    }

    // Functionality to help implement scarecrow logic into top-level MatchManager.
    public void SpawnFeathersScarecrow(Vector3 opponentPosition)
    {
        // The feather-burst sound always plays. The feathers themselves appear only when feathers
        // are enabled.
        AudioManager.PostEvent("Play_sfx_featherBurst_" + myMods.myModifier.featherBurst.ToString(), this.gameObject);
        if (isFeathers)
        {
            featherPool.SpawnFastFeathers(10, opponentPosition + new Vector3(0, 0.5f, 0), transform.forward, deathColor);
        }
    }

    /// <summary>
    /// Informs the match manager and counts the scarecrow for this player.
    /// </summary>
    public void EliminateScarecrowUpdateScore()
    {
        MM.EliminateScarecrow();
        scarecrowScore++;
    }

    void UpdateSwordHighlighting()
    {
        // While dashing, the highlight moves toward a point that goes from empty to full as
        // dashTimer approaches maxDashTime. During cooldown it moves back, full at 0.5 and empty
        // at 1. Lerp clamps t, so a cooldown below 0.5 stays at full. The highlight moves at most
        // 1 unit per second.
        if (swordHighlighting && sword_highlighter)
        {
            if (Dashing)
            {
                Vector3 endPosition = Vector3.Lerp(h_lightPosNone, h_lightPosFull, dashTimer / maxDashTime);
                this.sword_highlighter.localPosition = Vector3.MoveTowards(this.sword_highlighter.localPosition, endPosition, Time.deltaTime * 1);
            }
            else if (DashCooldown)
            {
                Vector3 endPosition = Vector3.Lerp(h_lightPosFull, h_lightPosNone, (dashCooldownTimer - 0.5f) / 0.5f);
                this.sword_highlighter.localPosition = Vector3.MoveTowards(this.sword_highlighter.localPosition, endPosition, Time.deltaTime * 1);
            }
        }
    }
    #endregion Player State Methods

    #region Hidden Methods

    /// <summary>
    /// Chooses the tagged spawn point whose nearest player is farthest away. Every player in
    /// playerObjects counts, including this one. For example, nearest distances of 4, 12 and 7 pick
    /// the second point. Its tag is removed for 10 seconds so another player cannot get it. With no
    /// spawn points or no players, it logs an error and returns (0, 15, 0).
    /// </summary>
    Vector3 FindRespawnPoint()
    {
        GameObject[] respawns = GameObject.FindGameObjectsWithTag("Respawn");
        GameObject[] players = PlayerManager.Instance.playerObjects;
        // The body's scale is set back to 1 as part of choosing a spawn.
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        float[] respawnDistances = new float[respawns.Length];
        int furthestPoint = 0;

        // Distances start at 1000, so a spawn point with no living player nearby counts as 1000
        // away.
        for (int i = 0; i < respawnDistances.Length; i++)
        {
            respawnDistances[i] = 1000;
        }

        if (respawns.Length > 0 && players.Length > 0)
        {
            for (int i = 0; i < respawns.Length; i++)
            {
                for (int j = 0; j < players.Length; j++)
                {
                    if (players[j] == null) continue;
                    var distance = Vector3.Distance(respawns[i].transform.position, players[j].transform.position);
                    if (distance < respawnDistances[i])
                    {
                        respawnDistances[i] = distance;
                    }
                }
                // Only a strictly larger distance replaces the current choice, so on a tie the
                // earlier point wins.
                if (respawnDistances[furthestPoint] < respawnDistances[i])
                {
                    furthestPoint = i;
                }
            }
            respawns[furthestPoint].tag = "Untagged";

            StartCoroutine(ReAcquireSpawnPoint(respawns[furthestPoint]));
            return respawns[furthestPoint].transform.position;
        }
        else
        {
            Debug.LogError("Respawn not set");
            return new Vector3(0, 15, 0);
        }
    }

    IEnumerator ReAcquireSpawnPoint(GameObject SpawnPoint)
    {
        yield return new WaitForSeconds(10);
        SpawnPoint.tag = "Respawn";
    }

    /// <summary>
    /// After the delay, paints 50 fast feathers along the hit with two or fewer players, or 25 with
    /// four or more; three players get none.
    /// </summary>
    IEnumerator FeatherPaint(Vector3 direction, Vector3 position, float time)
    {
        yield return new WaitForSeconds(time);
        if (isFeathers)
        {
            if (MM.UI.player_count <= 2)
            {
                featherPool.SpawnFastFeathers(50, position, direction, deathColor);
            }
            else if (MM.UI.player_count >= 4)
            {
                featherPool.SpawnFastFeathers(25, position, direction, deathColor);
            }
        }
    }

    /// <summary>
    /// Runs on every grounded frame. A fall longer than 1 second rumbles the pad (longer than 3
    /// seconds gives the same rumble). The timer and falling flag then reset.
    /// </summary>
    void CheckLargeFall()
    {
        TempF = true;
        if (fallTimer > largeFallTime)
        {
            StartCoroutine("SetRumble");
        }
        else if (fallTimer > medFallTime)
        {
            StartCoroutine("SetRumble");
        }
        else if (fallTimer > shortFallTime)
        {
            //optional light control crumble
        }

        fallTimer = 0;
        falling = false;
    }

    IEnumerator DoHitEffect(Vector3 position, float time)
    {
        yield return new WaitForSeconds(time);
        ColorSwitcher colors = GM.GetComponent<ColorSwitcher>();
        // The effect spawns halfway between a point 3 units in front of the camera (moved up to
        // 0.5 on each axis at random) and the hit position raised by 1.25, so it appears between
        // the view and the target.
        Vector3 splosionPoint = (((transform.FindChild("Main Camera").position + transform.FindChild("Main Camera").forward * 3)
                +(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f)))
                + (position + new Vector3(0, 1.25f, 0)))*0.5f);
        GameObject effect = Instantiate(deathEffect, splosionPoint, Quaternion.identity) as GameObject;
        HitEffectLogic logic = effect.GetComponent<HitEffectLogic>();
        logic.ConfigureColors(colors._PlayerBlack, colors._PlayerWhite);
    }

    IEnumerator DoVibrate(float intensity, float delay)
    {
        yield return new WaitForSeconds(delay);
        SetVibration(intensity);
    }

    /// <summary>
    /// Each call switches the main camera on or off. On the eighth call it turns the camera back
    /// on, resets the count, and cancels any repeating invoke of "ScreenFlash".
    /// </summary>
    void ScreenFlash()
    {
        Flashes++;

        if (Flashes < 8)
        {
            FlashOn = !FlashOn;
            main_cam.enabled = FlashOn;
        }
        else
        {
            main_cam.enabled = true;
            Flashes = 0;
            CancelInvoke("ScreenFlash");
        }
    }

    /// <summary>
    /// Resets the fall-sound parameter when the component is disabled.
    /// </summary>
    void OnDisable()
    {
        fallSpeedParam = 0;
    }

    void ConfigureInfoWithID(int id)
    {
        string username = GM.getUsernameByID(id);
        var newInfo = new PlayerInfo(id, username);
        // Hands a new PlayerInfo built from the ID and GameManager username to the hierarchy
        // configurator by method name, together with this transform.
        var configurator = new HierarchyConfigurator("SetPlayerInfo", newInfo, transform);
        configurator.ConfigureHierarchy();
    }

    void InitChildrenWithID(int id)
    {
        // Hands the raw ID to the hierarchy configurator under the method name "InitWithID".
        var configurator = new HierarchyConfigurator("InitWithID", id, transform);
        configurator.ConfigureHierarchy();
    }

    /// <summary>
    /// A light pulse: 0.12 for 0.05 seconds, used for landings and long falls.
    /// </summary>
    IEnumerator SetRumble()
    {
        SetVibration(0.12f);
        yield return new WaitForSeconds(0.05f);
        SetVibration(0.0f);
    }

    /// <summary>
    /// A strong pulse: 0.6 for 0.25 seconds, used for snares and scarecrow hits.
    /// </summary>
    IEnumerator SetRumbleSnare()
    {
        SetVibration(0.6f);
        yield return new WaitForSeconds(0.25f);
        SetVibration(0.0f);
    }
    #endregion Hidden Methods

    /// <summary>
    /// Casts a copy of the player's capsule a short distance in a given direction to find walls, or
    /// the slope below, together with their normal.
    /// </summary>
    private class SurroundingsCheck
    {
        /// <summary>
        /// Shrinks the cast radius slightly so the capsule does not start the cast already touching
        /// the surfaces it rests against.
        /// </summary>
        const float radiusFudgeFactor = 0.01f;

        CapsuleCollider collider;
        Vector3 start, end;
        float radius;
        LayerMask layerMask;
        float maxDistance;
        float offsetFactor;

        /// <summary>
        /// The radius is read once here. The capsule's ends are recomputed before each cast,
        /// because the collider moves.
        /// </summary>
        public SurroundingsCheck(CapsuleCollider col, float offset, LayerMask mask, float distance)
        {
            collider = col;
            radius = collider.radius;
            offsetFactor = offset;
            layerMask = mask;
            maxDistance = distance;
        }

        public bool CheckDirection(Vector3 direction, out Vector3 normal)
        {
            UpdateValues();

            RaycastHit hit;
            // Casts from the current capsule ends with the slightly smaller radius, up to
            // maxDistance, against layerMask, and returns the first surface's normal. With no hit,
            // the normal is zero.
            if (Physics.CapsuleCast(start, end, radius - radiusFudgeFactor, direction, out hit, maxDistance, layerMask))
            {
                normal = hit.normal;
                return true;
            }
            else
            {
                normal = Vector3.zero;
                return false;
            }
        }

        void UpdateValues()
        {
            // The ends sit at the collider's centre plus and minus offsetFactor times its height.
            // With the 0.185 used here, each end is 0.185 of the height from the centre.
            start = collider.bounds.center + Vector3.up * collider.height * offsetFactor;
            end = collider.bounds.center + Vector3.down * collider.height * offsetFactor;
        }
    }
}
