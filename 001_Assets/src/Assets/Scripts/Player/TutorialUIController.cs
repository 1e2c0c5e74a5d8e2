/*
 * Runs a four-stage controls tutorial drawn over the player's camera in Endless and Timed modes.
 * Each stage shows two tabs. The player's input adds to two fill counters, and each counter pulls
 * a shade sprite upward. When both shades pass their fill lines, Update sets shrinkwave1, drops
 * the current pair and brings in the next: 1 move/look, 2 attack/jump, 3 snare/dash, 4 eyes/turn,
 * then back to 1. The first wrap starts the scarecrow phase on MatchManager and reveals the
 * counter display. Timed mode also runs a countdown that ends the tutorial through GameManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Must sit in a player's hierarchy: Start reads CharacterControllerChambara from the root of this
/// transform and a Camera from this same object.
/// </summary>
public class TutorialUIController : MonoBehaviour
{
    /// <summary>
    /// Root of the tutorial overlay; it is switched on only in Endless and Timed modes.
    /// </summary>
    public GameObject tutUI;

    /// <summary>
    /// Each done flag is true while its press may still earn points. A credited press clears it,
    /// and only a frame without that input sets it back, so one press or hold scores once.
    /// </summary>
    bool doneJumping  = true;
    bool doneAttacking  = true;
    bool doneDashing  = true;
    bool doneTurning  = true;

    /// <summary>
    /// Set once both shades reach their fill lines. While it is set, input scoring is skipped and
    /// the current stage's exit transition runs each frame until that transition clears the flag.
    /// </summary>
    bool shrinkwave1;

    /// <summary>
    /// Current stage, 1 to 4; the input block resets any other value to 1.
    /// </summary>
    public int State;

    /// <summary>
    /// True in Timed mode, the only mode that runs the countdown.
    /// </summary>
    public bool PracticeVer;
    /// <summary>
    /// Gates all of Update; Start sets it only in Endless or Timed mode.
    /// </summary>
    public bool Tutorial;

    int counter = 0;

    /// <summary>
    /// Progress for the left and right tab of the current stage. A shade's target height is its
    /// counter over fillHeightMax, capped at 1. Both counters are zeroed on every stage change.
    /// </summary>
    private int fillHeight1;
    private int fillHeight2;

    /// <summary>
    /// Start sets this to 1000, the counter value that puts a shade at full height.
    /// </summary>
    private float fillHeightMax;
    /// <summary>
    /// Vertical travel of a shade from empty to full, set in Start to 0.425.
    /// </summary>
    private float fillHeightDist;
    /// <summary>
    /// Move, look and eyes rates are added on every frame their input is held; the others are added
    /// once per credited press or snare event.
    /// </summary>
    private int fillrateMove;
    private int fillrateLook;
    private int fillrateAttack;
    private int fillrateJump;
    private int fillrateSnare;
    private int fillrateDash;
    private int fillrateEyes;
    private int fillrateTurn;

    /// <summary>
    /// Seconds left on the Timed-mode countdown; Start sets 60 in Timed mode and 0 otherwise.
    /// </summary>
    private float tutTimer = 60;

    /// <summary>
    /// Used as a lerp factor of Time.deltaTime * 8, which closes about 13% of the gap per frame at
    /// 60 fps; position moves use 1.1 times this.
    /// </summary>
    private float _scaleSpeed = 8f;

    /// <summary>
    /// Hidden rest positions of the two shades. The Shade_Fill positions sit 0.362 higher and mark
    /// the height at which a shade counts as full.
    /// </summary>
    private Vector3 Shade_Drop1 = new Vector3(-0.683f, -1.046f, -0.795f);
    private Vector3 Shade_Drop2 = new Vector3(-0.964f, -1.046f, -0.509f);

    private Vector3 Shade_Fill1 = new Vector3(-0.683f, -0.684f, -0.795f);
    private Vector3 Shade_Fill2 = new Vector3(-0.964f, -0.684f, -0.509f);

    /// <summary>
    /// Shown positions of the left and right tabs. The Drop positions are 0.425 lower, and a tab
    /// counts as gone once its y falls below -1.1, within 0.01 of Drop y.
    /// </summary>
    private Vector3 Tab1 = new Vector3(-0.672f, -0.685f, -0.783f);
    private Vector3 Tab2 = new Vector3(-0.928f, -0.681f, -0.481f);

    private Vector3 Drop1 = new Vector3(-0.672f, -1.11f, -0.783f);
    private Vector3 Drop2 = new Vector3(-0.928f, -1.11f, -0.481f);


    /// <summary>
    /// Resting scale of a tab and its shade; TabEnlarge is used while the matching input is active.
    /// </summary>
    private Vector3 TabSize = new Vector3(0.2f, 0.2f, 0.2f);
    private Vector3 TabEnlarge = new Vector3(0.25f, 0.25f, 0.25f);
    private Vector3 Tab2Hop = new Vector3(0.2f, 0.3f, 0.2f);

    /// <summary>
    /// Stays true until the first full cycle through all four stages. It gates the reconnect sound
    /// and the one-time scarecrow start.
    /// </summary>
    bool firstPass = true;
    /// <summary>
    /// Limits the first-trigger log in stage 4 to a single call.
    /// </summary>
    bool firstCloseEyes = true;

    public SpriteRenderer practice_text;
    public SpriteRenderer tutorial_prompt;
    /// <summary>
    /// Hidden at start; after the first pass it shows the countdown or, through SetScarecrowScare,
    /// a remaining count.
    /// </summary>
    public DisplayDigits digits;
    /// <summary>
    /// Seconds that ShurikenRetrievalTimer waits in stage 3 before snare points are granted without
    /// a return.
    /// </summary>
    public float shurikenRetrievalTime = 37;
    /// <summary>
    /// True between crediting a snare throw and crediting its return, so each half of a
    /// throw-and-retrieve scores once.
    /// </summary>
    bool snareGrabbed;
    /// <summary>
    /// Raised by ShurikenRetrievalTimer; consumed in the stage 3 snare block.
    /// </summary>
    bool shurikenRetrieveTimerExpired;

    /// <summary>
    /// Limits the retrieval coroutine to one start per visit to stage 3; the stage 2 to 3
    /// transition clears it.
    /// </summary>
    bool snareTimerStarted;

    /// <summary>
    /// Countdown end threshold. It is not assigned in this class, so it keeps its default of 0.
    /// </summary>
    private float maxTutTime;


    /// <summary>
    /// Start tints each tab's main sprite semi-transparent. The base and head parts draw the
    /// sticks, and the head sprites follow live stick input.
    /// </summary>
    public SpriteRenderer super_move;
    public SpriteRenderer super_move_base;
    public SpriteRenderer super_move_head;

    public SpriteRenderer super_look;
    public SpriteRenderer super_look_base;
    public SpriteRenderer super_look_head;

    public SpriteRenderer super_attack;
    public SpriteRenderer super_attack_bttn;
    public SpriteRenderer super_attack_unbttn;

    public SpriteRenderer super_jump;
    public SpriteRenderer super_jump_bttn;
    public SpriteRenderer super_jump_unbttn;

    public SpriteRenderer super_snare;
    public SpriteRenderer super_snare_bttn;
    public SpriteRenderer super_snare_txt;

    public SpriteRenderer super_dash;
    public SpriteRenderer super_dash_bttn;

    public SpriteRenderer super_eyes;
    public SpriteRenderer super_eyes_bttn;

    public SpriteRenderer super_turn;
    public SpriteRenderer super_turn_bttn;
    public SpriteRenderer super_turn_unbttn;

    /// <summary>
    /// The two shades rise behind the left and right tabs to show fill progress.
    /// </summary>
    public SpriteRenderer super_shade;
    public SpriteRenderer super_shade2;

    /// <summary>
    /// Label beside the digits, revealed by AfterFirstPass.
    /// </summary>
    public SpriteRenderer remaining;


    private ControllerManager CM;
    private CharacterControllerChambara player;
    /// <summary>
    /// Fetched again every frame, so a pad that disconnects stops input scoring on the next frame.
    /// </summary>
    private ChambaraInput.ChambaraDevice indevice;

    private Vector3 practicePosition;

    private ColorSwitcher colors;
    /// <summary>
    /// The dead-material colour from ColorSwitcher; it tints every tutorial sprite and the digits.
    /// </summary>
    private Color color3;

    /// <summary>
    /// Set true once, when the first cycle completes.
    /// </summary>
    public bool completedTutorialFirstPass = false;
    public GameObject tactics;

    /// <summary>
    /// While this reports paused or skipping, Update does nothing.
    /// </summary>
    private Settings.PauseController PC;



    // Use this for initialization
    void Start()
    {
        // Caches managers, sets visibility for the current mode and fits the overlay to the screen
        // and the player's camera. It then places the first tabs and both shades at their hidden
        // positions, sets fill rates and tints, and enters stage 1. MatchManager is found by name,
        // so that object must exist when this runs.
        CM = GameManager.Instance.CM;
        PC = GameObject.Find("MatchManager").GetComponentInChildren<Settings.PauseController>();


        PracticeVer = (GameManager.Instance.mode == GameManager.GameMode.Timed);

        // The player controller comes from the hierarchy root, and the colour source from the
        // player's GM object.
        player = transform.root.gameObject.GetComponent<CharacterControllerChambara>();
        colors = player.GM.gameObject.GetComponent<ColorSwitcher>();
        color3 = colors._deadMaterial.color;

        // Endless runs an untimed tutorial and Timed a 60-second practice. Both show the overlay,
        // but digits, remaining and the prompt stay hidden until the first pass finishes.
        if (GameManager.Instance.mode == GameManager.GameMode.Endless || PracticeVer)
        {
            tutUI.SetActive(true);
            Tutorial = true;
            digits.gameObject.SetActive(false);
            remaining.gameObject.SetActive(false);
            tutorial_prompt.gameObject.SetActive(false);
            practice_text.gameObject.SetActive(false);
            tactics.SetActive(true);

            if (PracticeVer)
            {
                tutTimer = 60;
                practice_text.gameObject.SetActive(true);
                tutorial_prompt.gameObject.SetActive(false);
            }
            else tutTimer = 0;

        }
        else
        {
            // In other modes Tutorial stays false, so Update never runs the tutorial; remaining
            // and tactics are left as they are.
            tutUI.SetActive(false);
            Tutorial = false;
            digits.gameObject.SetActive(false);
            practice_text.gameObject.SetActive(false);
            tutorial_prompt.gameObject.SetActive(false);

        }

        // Scales width by the screen's aspect relative to 16:9. At 1920x1080 the factor is 1; at
        // 1024x768 it is 0.5625 * 1.333 = 0.75.
        float scale = transform.localScale.x;
        scale *= 9.0f / 16.0f * Screen.width / Screen.height;
        transform.localScale = new Vector3(scale, 1, 1);

        // Copies the player's main camera viewport so the overlay covers the same screen region.
        gameObject.GetComponent<Camera>().rect = player.mainCamObj.GetComponent<Camera>().rect;



        // Alpha of 200/255, about 0.78, for the semi-transparent tab backgrounds; white is full
        // opacity for the stick parts.
        float transparency = (200.0f / 255.0f);
        float white = 1;

        // The stage 1 tabs start visible at their drop positions; stage 1 input then slides them
        // up to Tab1 and Tab2.
        SetActiveOnAll(super_move.gameObject, true);
        SetActiveOnAll(super_look.gameObject, true);


        //TAB START POS
        super_move.transform.localPosition = Drop1;
        super_look.transform.localPosition = Drop2;

        //SHADE START POS
        SetActiveOnAll(super_shade.gameObject, true);
        SetActiveOnAll(super_shade2.gameObject, true);
        super_shade.transform.localPosition = Shade_Drop1;
        super_shade2.transform.localPosition = Shade_Drop2;



        fillHeight1 = 0;
        fillHeight2 = 0;

        // Worked out as -0.685 - (-1.11) = 0.425. A shade's target y is Shade_Drop.y + min(f /
        // 1000, 1) * 0.425. It passes Shade_Fill, 0.362 above Shade_Drop, only when f is above
        // about 852.
        fillHeightDist = Tab1.y - Drop1.y;
        fillHeightMax = 1000;
        // So move needs at least 213 frames of left stick at 4 per frame, and look or eyes at
        // least 142 frames at 6. Attack and jump need three credited presses (1002), since two
        // give only 668. Snare, dash and turn need two events at 500.
        fillrateMove = 4;
        fillrateLook = 6;
        fillrateAttack = 334;
        fillrateJump = 334;
        fillrateSnare = 500;
        fillrateDash = 500;
        fillrateEyes = 6;
        fillrateTurn = 500;

        super_move.color = new Color(color3.r,color3.g,color3.b, transparency);
        super_move_base.color = new Color(color3.r, color3.g, color3.b, white);
        super_move_head.color = new Color(color3.r, color3.g, color3.b, white);
        super_look.color = new Color(color3.r, color3.g, color3.b, transparency);
        super_look_base.color = new Color(color3.r, color3.g, color3.b, white);
        super_look_head.color = new Color(color3.r, color3.g, color3.b, white);

        super_attack.color = new Color(color3.r, color3.g, color3.b, transparency);
        // The three-argument Color gives alpha 1, so the stick and button parts draw solid.
        super_attack_unbttn.color = new Color(color3.r, color3.g, color3.b);

        super_jump.color = new Color(color3.r, color3.g, color3.b, transparency);
        super_jump_unbttn.color = new Color(color3.r, color3.g, color3.b);

        super_snare.color = new Color(color3.r, color3.g, color3.b, transparency);
        super_snare_bttn.color = new Color(color3.r, color3.g, color3.b, transparency);

        super_dash.color = new Color(color3.r, color3.g, color3.b, transparency);
        super_dash_bttn.color = new Color(color3.r, color3.g, color3.b, transparency);

        super_eyes.color = new Color(color3.r, color3.g, color3.b, transparency);
        super_eyes_bttn.color = new Color(color3.r, color3.g, color3.b, transparency);

        super_turn.color = new Color(color3.r, color3.g, color3.b, transparency);
        super_turn_unbttn.color = new Color(color3.r, color3.g, color3.b);

        super_shade.color = new Color(color3.r, color3.g, color3.b);
        super_shade2.color = new Color(color3.r, color3.g, color3.b);

        remaining.color = new Color(color3.r, color3.g, color3.b);

        // Stage 1, move and look, begins.
        State = 1;

    }

    /// <summary>
    /// Adds Time.deltaTime until shurikenRetrievalTime (37 s by default) is reached. If the
    /// tutorial is still in stage 3 at that point, it raises shurikenRetrieveTimerExpired for
    /// Update to act on. Leaving stage 3 at any time ends the coroutine without setting the flag.
    /// </summary>
    IEnumerator ShurikenRetrievalTimer()
    {
        float retrieveTimer = 0;
        while (retrieveTimer < shurikenRetrievalTime)
        {
            retrieveTimer += Time.deltaTime;
            // This runs after the frame time is added and before the yield, so a stage change
            // stops the timer on its next frame.
            if (State != 3)
                yield break;

            yield return null;
        }

        if (State == 3)
        {
            shurikenRetrieveTimerExpired = true;
        }
    }


    // Update is called once per frame
    void Update()
    {

        // First checks whether both shades are full. If so, it runs the current stage's
        // transition; otherwise, when a pad is found, it scores that stage's input. The Timed
        // countdown ticks inside the pad branch, so it stops while no pad is connected.
        if (Tutorial == true && !PC.paused && !PC.skipping)
        {
            // Both shades must be at or above their fill lines in the same frame. The flag then
            // stays set until a transition clears it.
            if (super_shade.transform.localPosition.y >= Shade_Fill1.y)
            {
                if (super_shade2.transform.localPosition.y >= Shade_Fill2.y)
                {
                    shrinkwave1 = true;
                }
            }

            if (shrinkwave1)
            {
                // The stage 1 to 2 step has no position test and finishes in one frame. Attack and
                // jump appear at their drop positions, move and look are switched off at once, and
                // the shades get only one lerp step back down.
                if (State == 1)
                {
                    //TurnOn
                    SetActiveOnAll(super_attack.gameObject, true);
                    SetActiveOnAll(super_jump.gameObject, true);

                    //TAB START POS
                    super_attack.transform.localPosition = Drop1;
                    super_jump.transform.localPosition = Drop2;



                    fillHeight1 = 0;
                    fillHeight2 = 0;

                    //Tab Fall
                    super_move.transform.localPosition = Vector3.Lerp(super_move.transform.localPosition, Drop1, Time.deltaTime * 3f);
                    super_look.transform.localPosition = Vector3.Lerp(super_look.transform.localPosition, Drop2, Time.deltaTime * 3f);

                    super_shade.transform.localPosition = Vector3.Lerp(super_shade.transform.localPosition, Shade_Drop1, Time.deltaTime * 3f);
                    super_shade2.transform.localPosition = Vector3.Lerp(super_shade2.transform.localPosition, Shade_Drop2, Time.deltaTime * 3f);

                    super_move.transform.localScale = Vector3.Lerp(super_move.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                    super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                    //Tab Look
                    super_look.transform.localScale = Vector3.Lerp(super_look.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                    super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);

                    //Deactivate
                    super_move.gameObject.SetActive(false);
                    super_look.gameObject.SetActive(false);

                    //Sound Play
                    if (firstPass == true)
                        AudioManager.PostEvent("Play_sfx_constant_reconnect", gameObject);



                    // Clearing shrinkwave1 lets stage 2 input scoring start on the next frame.
                    State = State + 1;
                    shrinkwave1 = false;
                }

                else if (State == 2)
                {

                    //TurnOn
                    SetActiveOnAll(super_snare.gameObject, true);
                    // The stage 2 to 3 step takes several frames. Each frame it re-snaps snare and
                    // dash to their drop positions and pulls attack, jump and the shades one step
                    // down. A factor of Time.deltaTime * 3 closes the 0.425 drop to within 0.01 in
                    // about ln(42.5) / 3 ≈ 1.25 s.
                    SetActiveOnAll(super_dash.gameObject, true);


                    //TAB START POS
                    super_snare.transform.localPosition = Drop1;
                    super_dash.transform.localPosition = Drop2;


                    fillHeight1 = 0;
                    fillHeight2 = 0;

                    //Tab Fall
                    super_attack.transform.localPosition = Vector3.Lerp(super_attack.transform.localPosition, Drop1, Time.deltaTime * 3f);
                    super_jump.transform.localPosition = Vector3.Lerp(super_jump.transform.localPosition, Drop2, Time.deltaTime * 3f);

                    super_shade.transform.localPosition = Vector3.Lerp(super_shade.transform.localPosition, Shade_Drop1, Time.deltaTime * 3f);
                    super_shade2.transform.localPosition = Vector3.Lerp(super_shade2.transform.localPosition, Shade_Drop2, Time.deltaTime * 3f);

                    super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                    super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);

                    // Completes once the attack tab is below -1.1, i.e. almost at Drop1.
                    if (super_attack.transform.localPosition.y < -1.1f)
                    {
                        super_jump.gameObject.SetActive(false);

                        super_attack.gameObject.SetActive(false);

                        // Clearing the snare flags gives stage 3 a fresh throw, return and
                        // retrieval timer.
                        snareGrabbed = false;
                        shurikenRetrieveTimerExpired = false;
                        snareTimerStarted = false;
                        //Sound Play
                        if (firstPass == true)
                            AudioManager.PostEvent("Play_sfx_constant_reconnect", gameObject);

                        State = State + 1;
                        shrinkwave1 = false;
                    }
                }

                else if (State == 3)
                {
                    //TurnOn
                    SetActiveOnAll(super_turn.gameObject, true);
                    // The stage 3 to 4 step works the same way, ending once the snare tab drops
                    // below -1.1.
                    SetActiveOnAll(super_eyes.gameObject, true);

                    //TAB START POS
                    super_eyes.transform.localPosition = Drop1;
                    super_turn.transform.localPosition = Drop2;


                    fillHeight1 = 0;
                    fillHeight2 = 0;

                    //Tab Fall
                    super_snare.transform.localPosition = Vector3.Lerp(super_snare.transform.localPosition, Drop1, Time.deltaTime * 3f);
                    super_dash.transform.localPosition = Vector3.Lerp(super_dash.transform.localPosition, Drop2, Time.deltaTime * 3f);

                    super_shade.transform.localPosition = Vector3.Lerp(super_shade.transform.localPosition, Shade_Drop1, Time.deltaTime * 3f);
                    super_shade2.transform.localPosition = Vector3.Lerp(super_shade2.transform.localPosition, Shade_Drop2, Time.deltaTime * 3f);

                    super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                    super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);

                    if (super_snare.transform.localPosition.y < -1.1f)
                    {
                        super_snare.gameObject.SetActive(false);

                        super_dash.gameObject.SetActive(false);

                        //Sound Play
                        if (firstPass == true)
                            AudioManager.PostEvent("Play_sfx_constant_reconnect", gameObject);

                        State = State + 1;
                        shrinkwave1 = false;

                    }
                }

                else if (State == 4)
                {
                    //TurnOn
                    SetActiveOnAll(super_move.gameObject, true);
                    // The stage 4 to 1 step brings move and look back at their drop positions for
                    // the next cycle and ends once the turn tab drops below -1.1.
                    SetActiveOnAll(super_look.gameObject, true);

                    //TAB START POS
                    super_move.transform.localPosition = Drop1;
                    super_look.transform.localPosition = Drop2;


                    fillHeight1 = 0;
                    fillHeight2 = 0;

                    //Tab Fall
                    super_turn.transform.localPosition = Vector3.Lerp(super_turn.transform.localPosition, Drop2, Time.deltaTime * 3f);
                    super_eyes.transform.localPosition = Vector3.Lerp(super_eyes.transform.localPosition, Drop1, Time.deltaTime * 3f);

                    super_shade.transform.localPosition = Vector3.Lerp(super_shade.transform.localPosition, Shade_Drop1, Time.deltaTime * 3f);
                    super_shade2.transform.localPosition = Vector3.Lerp(super_shade2.transform.localPosition, Shade_Drop2, Time.deltaTime * 3f);

                    super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                    super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);

                    if (super_turn.transform.localPosition.y < -1.1f)
                    {
                        super_turn.gameObject.SetActive(false);

                        super_eyes.gameObject.SetActive(false);

                        //Sound Play
                        if (firstPass == true)
                            AudioManager.PostEvent("Play_sfx_constant_reconnect", gameObject);

                        State = 1;
                        snareGrabbed = false;
                        shurikenRetrieveTimerExpired = false;

                        // Runs only on the first wrap. It marks the pass done, starts the
                        // scarecrow phase and reveals the counters; later cycles wrap silently.
                        if (firstPass)
                        {

                            completedTutorialFirstPass = true;
                            GameObject.Find("MatchManager").GetComponent<MatchManager>().StartScarecrow();

                            firstPass = false;
                            Debug.Log("First pass of tutorial complete");
                            AfterFirstPass();
                        }

                        shrinkwave1 = false;
                    }
                }
            }



            //Input 
            int ID = player.GM.getPlayersControlNum(player.playerInfo.ID);

            // Both branches make the same call. The device is fetched only when CM reports this
            // control number's pad as connected; otherwise indevice is null and scoring and
            // countdown are skipped this frame.
            if (ID != -1)
            {
                indevice = CM.PadIsConnected(ID) ? CM.GetDeviceByStickID(ID) : null;
            }
            else
            {
                indevice = CM.PadIsConnected(ID) ? CM.GetDeviceByStickID(ID) : null;
            }


            if (indevice != null)
            {
            
            //Inputs
                float dz = 0.8f;

                // Sticks are scaled by dz = 0.8, so the 0.2 * dz threshold below equals a raw tilt
                // of 0.2. Stick heads move at most 0.8 local units per axis.
                var left = new Vector2(indevice.GetAxis(ChambaraInput.InputType.LeftStickX), indevice.GetAxis(ChambaraInput.InputType.LeftStickY)) * dz;
                var right = new Vector2(indevice.GetAxis(ChambaraInput.InputType.RightStickX), indevice.GetAxis(ChambaraInput.InputType.RightStickY)) * dz;

                // GetKeyDown reads are true only on the frame a button goes down; rbu is read with
                // GetKey, so it stays true while held.
                var rb = indevice.GetKeyDown(ChambaraInput.InputType.Action1);
                var a = indevice.GetKeyDown(ChambaraInput.InputType.Action3);
                var lt = indevice.GetAxis(ChambaraInput.InputType.LeftTrigger);
                // Holding Action2 counts as a fully pulled left trigger.
                if (indevice.GetKey(ChambaraInput.InputType.Action2))//Just for the tutorial
                    lt = 1f;
                var rt = 0f;
                // The right trigger's axis is read only on its press frame, so a held trigger
                // counts once.
                if (indevice.GetKeyDown(ChambaraInput.InputType.RightTrigger))
                    rt = indevice.GetAxis(ChambaraInput.InputType.RightTrigger);
                var y = indevice.GetKeyDown(ChambaraInput.InputType.Action4);
                var rbu = indevice.GetKey(ChambaraInput.InputType.RightBumper);


                // Input scores only while no transition is pending.
                if (!shrinkwave1)
                {
                    if (State == 1)
                    {
                        //Tab Loc
                        super_move.transform.localPosition = Vector3.Lerp(super_move.transform.localPosition, Tab1, Time.deltaTime * (_scaleSpeed * 1.1f));
                        // Both stage 1 tabs ease toward their shown positions every frame, pressed
                        // or not.
                        super_look.transform.localPosition = Vector3.Lerp(super_look.transform.localPosition, Tab2, Time.deltaTime * (_scaleSpeed * 1.1f));

                        // A tilt past the threshold enlarges the tab and adds 4 fill per frame;
                        // releasing eases it back to TabSize.
                        if (left.magnitude > 0.2f * dz && !PC.paused) //If pressing, enlargen size
                        {
                            super_move.transform.localScale = Vector3.Lerp(super_move.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            fillHeight1 = fillHeight1 + fillrateMove;

                        }
                        else //If not pressing, resize
                        {
                            super_move.transform.localScale = Vector3.Lerp(super_move.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                        }

                        // The right stick works the same way for the look tab, adding 6 fill per
                        // frame.
                        if (right.magnitude > 0.2f * dz && !PC.paused)
                        {
                            super_look.transform.localScale = Vector3.Lerp(super_look.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            fillHeight2 = fillHeight2 + fillrateLook;
                        }
                        else
                        {
                            super_look.transform.localScale = Vector3.Lerp(super_look.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                        }

                        //Move Joysticks
                        super_move_head.transform.localPosition = new Vector3(left.x, left.y, super_move_head.transform.localPosition.z);
                        // The stick heads follow the scaled stick, keeping their own z.
                        super_look_head.transform.localPosition = new Vector3(right.x, right.y, super_look_head.transform.localPosition.z);



                        // Each shade eases toward its target only while below its fill line, so
                        // once it crosses, it stays put and the check at the top of Update sees it
                        // full. For example, fillHeight1 = 500 gives a target y of -1.046 + 0.5 *
                        // 0.425 = -0.8335.
                        if (super_shade.transform.localPosition.y < Shade_Fill1.y)
                            super_shade.transform.localPosition = Vector3.Lerp(super_shade.transform.localPosition, new Vector3(Shade_Drop1.x, Shade_Drop1.y + Math.Min((fillHeight1 / fillHeightMax), 1) * fillHeightDist, Shade_Drop1.z), Time.deltaTime * (_scaleSpeed * 1.1f));
                        if (super_shade2.transform.localPosition.y < Shade_Fill2.y)
                            super_shade2.transform.localPosition = Vector3.Lerp(super_shade2.transform.localPosition, new Vector3(Shade_Drop2.x, Shade_Drop2.y + Math.Min((fillHeight2 / fillHeightMax), 1) * fillHeightDist, Shade_Drop2.z), Time.deltaTime * (_scaleSpeed * 1.1f));



                    }

                    else if (State == 2)
                    {
                        // Jump scores only when the player can jump, once per press. The tab eases
                        // toward Tab2 only on frames without a jump press.
                        if (rb && player.canJump())
                        {
                            super_jump.transform.localScale = Vector3.Lerp(super_jump.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            if (doneJumping == true)
                            {
                                fillHeight2 = fillHeight2 + fillrateJump;
                                doneJumping = false;
                            }

                        }
                        else
                        {
                            super_jump.transform.localScale = Vector3.Lerp(super_jump.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_jump.transform.localPosition = Vector3.Lerp(super_jump.transform.localPosition, Tab2, Time.deltaTime * (_scaleSpeed * 1.1f));
                            doneJumping = true;
                        }

                        // Attack mirrors jump, using getCanShortSlash and the left tab.
                        if (a && player.getCanShortSlash())
                        {
                            super_attack.transform.localScale = Vector3.Lerp(super_attack.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            if (doneAttacking == true)
                            {
                                fillHeight1 = fillHeight1 + fillrateAttack;
                                doneAttacking = false;
                            }
                        }
                        else
                        {
                            super_attack.transform.localScale = Vector3.Lerp(super_attack.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_attack.transform.localPosition = Vector3.Lerp(super_attack.transform.localPosition, Tab1, Time.deltaTime * (_scaleSpeed * 1.1f));
                            doneAttacking = true;
                        }



                        // Same shade easing as stage 1.
                        if (super_shade.transform.localPosition.y < Shade_Fill1.y)
                            super_shade.transform.localPosition = Vector3.Lerp(super_shade.transform.localPosition, new Vector3(Shade_Drop1.x, Shade_Drop1.y + Math.Min((fillHeight1 / fillHeightMax), 1) * fillHeightDist, Shade_Drop1.z), Time.deltaTime * (_scaleSpeed * 1.1f));
                        if (super_shade2.transform.localPosition.y < Shade_Fill2.y)
                            super_shade2.transform.localPosition = Vector3.Lerp(super_shade2.transform.localPosition, new Vector3(Shade_Drop2.x, Shade_Drop2.y + Math.Min((fillHeight2 / fillHeightMax), 1) * fillHeightDist, Shade_Drop2.z), Time.deltaTime * (_scaleSpeed * 1.1f));

                    }

                    else if (State == 3)
                    {



                        //Snare
                        if (player.returnSnareCount() == 0) //Snare is missing
                        {
                            // A snare count of 0 means the snare is out. The first such frame
                            // credits 500 and starts the retrieval timer, and its return credits
                            // another 500 in the else branch below.
                            super_snare_bttn.gameObject.SetActive(true);
                            super_snare_txt.gameObject.SetActive(true);
                            if (!snareTimerStarted)
                            {
                                StartCoroutine(ShurikenRetrievalTimer());
                                snareTimerStarted = true;
                            }
                            super_snare.transform.localPosition = Vector3.Lerp(super_snare.transform.localPosition, Tab1, Time.deltaTime * (_scaleSpeed * 1.1f));

                            if (!snareGrabbed)
                            {
                                fillHeight1 = fillHeight1 + fillrateSnare;
                                snareGrabbed = true;
                            }

                            // If the timer expires before the snare is back, this frame adds 500
                            // and clears snareGrabbed. The next frame still at count 0 adds 500
                            // more through the check above, so the left shade fills without a
                            // return.
                            if (shurikenRetrieveTimerExpired)
                            {
                                snareGrabbed = false;
                                shurikenRetrieveTimerExpired = false;
                                fillHeight1 = fillHeight1 + fillrateSnare;
                            }


                        }
                        else
                        {
                            // With a snare in hand, the retrieve text hides, and the tab grows
                            // while sherukinHeld is true.
                            super_snare_bttn.gameObject.SetActive(true);
                            super_snare_txt.gameObject.SetActive(false);
                            if (player.sherukinHeld)
                            {
                                super_snare.transform.localScale = Vector3.Lerp(super_snare.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                                super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            }
                            else
                            {
                                super_snare.transform.localScale = Vector3.Lerp(super_snare.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                                super_shade.transform.localScale = Vector3.Lerp(super_shade.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            }
                            super_snare.transform.localPosition = Vector3.Lerp(super_snare.transform.localPosition, Tab1, Time.deltaTime * (_scaleSpeed * 1.1f));

                            // A pending throw is completed by the snare's return: +500, so one
                            // throw and one retrieve total 1000.
                            if (snareGrabbed)
                            {
                                snareGrabbed = false;
                                fillHeight1 = fillHeight1 + fillrateSnare;
                            }
                        }




                        //Dash
                        if ((rt > 0.01f && player.getCanDash()) || rbu)
                        {
                            // The dash tab grows on a right-trigger press when a dash is allowed,
                            // or while the right bumper is held. Points need getCanDash and
                            // doneDashing, so holding the bumper scores at most once.
                            super_dash.transform.localScale = Vector3.Lerp(super_dash.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            if (doneDashing && player.getCanDash())
                            {
                                fillHeight2 = fillHeight2 + fillrateDash;
                                doneDashing = false;
                            }
                            // Called on every frame this branch runs, bumper-only frames included.
                            player.setDash(false);

                        }
                        else
                        {
                            super_dash.transform.localScale = Vector3.Lerp(super_dash.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_dash.transform.localPosition = Vector3.Lerp(super_dash.transform.localPosition, Tab2, Time.deltaTime * (_scaleSpeed * 1.1f));
                            doneDashing = true;
                        }

                        if (super_shade.transform.localPosition.y < Shade_Fill1.y)
                            super_shade.transform.localPosition = Vector3.Lerp(super_shade.transform.localPosition, new Vector3(Shade_Drop1.x, Shade_Drop1.y + Math.Min((fillHeight1 / fillHeightMax), 1) * fillHeightDist, Shade_Drop1.z), Time.deltaTime * (_scaleSpeed * 1.1f));
                        if (super_shade2.transform.localPosition.y < Shade_Fill2.y)
                            super_shade2.transform.localPosition = Vector3.Lerp(super_shade2.transform.localPosition, new Vector3(Shade_Drop2.x, Shade_Drop2.y + Math.Min((fillHeight2 / fillHeightMax), 1) * fillHeightDist, Shade_Drop2.z), Time.deltaTime * (_scaleSpeed * 1.1f));


                    }
                    else if (State == 4)
                    {
                        // The eyes tab scales with trigger depth instead of easing: lt 0.5 gives
                        // 0.2 + 0.5 * 0.05 = 0.225. Fill grows by 6 every frame the trigger is
                        // past 0.01, at least 142 frames (about 2.4 s at 60 fps) to pass 852.
                        if (lt > 0.01f)
                        {
                            super_eyes.transform.localScale = Vector3.Lerp(TabSize, TabEnlarge, lt);
                            super_shade.transform.localScale = Vector3.Lerp(TabSize, TabEnlarge, lt);
                            fillHeight1 = fillHeight1 + fillrateEyes;
                            if (firstCloseEyes)
                            {
                                firstCloseEyes = false;
                                Debug.Log("Call tactics txt");
                            }

                        }
                        else
                        {
                            super_eyes.transform.localScale = TabSize;
                            super_shade.transform.localScale = TabSize;
                            super_eyes.transform.localPosition = Vector3.Lerp(super_eyes.transform.localPosition, Tab1, Time.deltaTime * (_scaleSpeed * 1.1f));
                        }

                        // A turn press adds 500 once per press, so two presses fill the right
                        // shade.
                        if (y)
                        {
                            super_turn.transform.localScale = Vector3.Lerp(super_turn.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabEnlarge, Time.deltaTime * _scaleSpeed);
                            if (doneTurning == true)
                            {
                                doneTurning = false;
                                fillHeight2 = fillHeight2 + fillrateTurn;

                            }

                        }
                        else
                        {
                            super_turn.transform.localScale = Vector3.Lerp(super_turn.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_shade2.transform.localScale = Vector3.Lerp(super_shade2.transform.localScale, TabSize, Time.deltaTime * _scaleSpeed);
                            super_turn.transform.localPosition = Vector3.Lerp(super_turn.transform.localPosition, Tab2, Time.deltaTime * (_scaleSpeed * 1.1f));
                            doneTurning = true;
                        }


                        if (super_shade.transform.localPosition.y < Shade_Fill1.y)
                            super_shade.transform.localPosition = Vector3.Lerp(super_shade.transform.localPosition, new Vector3(Shade_Drop1.x, Shade_Drop1.y + Math.Min((fillHeight1 / fillHeightMax), 1) * fillHeightDist, Shade_Drop1.z), Time.deltaTime * (_scaleSpeed * 1.1f));
                        if (super_shade2.transform.localPosition.y < Shade_Fill2.y)
                            super_shade2.transform.localPosition = Vector3.Lerp(super_shade2.transform.localPosition, new Vector3(Shade_Drop2.x, Shade_Drop2.y + Math.Min((fillHeight2 / fillHeightMax), 1) * fillHeightDist, Shade_Drop2.z), Time.deltaTime * (_scaleSpeed * 1.1f));
                    }
                    else
                    {
                        // Any out-of-range stage falls back to stage 1.
                        State = 1;
                    }
                }


                // The practice countdown ticks only inside the pad branch, so it stops while no
                // pad is connected.
                if (PracticeVer)
                {
                    tutTimer -= Time.deltaTime;

                    // With maxTutTime at 0, the tutorial ends on every frame after tutTimer goes
                    // negative.
                    if  (tutTimer < maxTutTime)
                    {
                        digits.gameObject.SetActive(false);
                        GameManager.Instance.EndTutorial();
                    }

                    // The cast truncates toward zero: 59.7 shows 59, and values between -1 and 0
                    // give 0, which still displays.
                    int tutStuff = (int)tutTimer;

                    if (tutStuff >= 0)
                        digits.SetScore((int)tutTimer, new Color(color3.r,color3.g,color3.b), new Color(player.myColor.color.r, player.myColor.color.g, player.myColor.color.b));

                }

            }
        }
    }

    /// <summary>
    /// Shows a count on the digits with the same two colours as the countdown. The digits are
    /// visible only once AfterFirstPass has run.
    /// </summary>
    public void SetScarecrowScare(int Remaining)
        {



            digits.SetScore(Remaining, new Color(color3.r, color3.g, color3.b), new Color(player.myColor.color.r, player.myColor.color.g, player.myColor.color.b));

        }

    /// <summary>
    /// The true argument makes the search include inactive objects and the object itself, so every
    /// object in the tree gets the layer.
    /// </summary>
    static void SetLayerOnAll(GameObject obj, int layer)
    {
        foreach (Transform trans in obj.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Switches the root off first, then sets every transform in the tree to the requested state,
    /// the root and inactive children included. With true, this also re-enables children that other
    /// code had hidden.
    /// </summary>
    static void SetActiveOnAll(GameObject obj, bool active)
    {
        obj.SetActive(false);
        foreach (Transform trans in obj.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Runs once at the end of the first cycle, revealing the counter, its label and the prompt.
    /// </summary>
    void AfterFirstPass()
    {

        digits.gameObject.SetActive(true);
        remaining.gameObject.SetActive(true);
        tutorial_prompt.gameObject.SetActive(true);
    }
}
