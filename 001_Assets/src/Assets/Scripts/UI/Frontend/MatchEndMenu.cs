/*
 * Runs the end-of-match screen. A caller stores colors with SetupColors and the tutorial flag with
 * SetTutorialBool, then calls SetPlayerWin, which colors the backdrop, starts the replay and
 * launches the timed coroutines. BeginAnimationSequence and OpenSpotlight stage the reveal (loser
 * animation, feathers, color curtain, spotlight, name labels). They do this by setting flags that
 * Update reads each frame to ease the curtains, arrow and losing character toward fixed targets.
 * Once InputDelay shows the arrow, Update lets players move between two options and confirm one,
 * and CloseCurtain then calls GameManager.LoadNextInTour after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelvaNo.Configuration;

public class MatchEndMenu : MonoBehaviour
{

    private GameManager GM;
    private ControllerManager CM;
    private Color color1;
    private Color color2;
    private Color color3;
    /// <summary>
    /// Menu choice that Update wraps within 0..1. Confirming 0 sets the session mode to stage
    /// select; confirming 1 makes CloseCurtain clear the tour stage list before loading.
    /// </summary>
    private int selection = 0;
    /// <summary>
    /// Recomputed at the end of every Update from pause state, arrow visibility and selectionMade,
    /// so any assignment elsewhere only lasts until then.
    /// </summary>
    private bool canSelect = false;
    /// <summary>
    /// Latched true on the first confirm and never reset in this class, so only one choice is
    /// accepted per menu instance.
    /// </summary>
    private bool selectionMade = false;

    /// <summary>
    /// Animators on player1Pos (left) and player2Pos (right); CharacterState 1 is set on the losing
    /// side and 2 on the winning side, or on both sides in a tutorial.
    /// </summary>
    private Animator matchEndCharAnimatorR, matchEndCharAnimatorL;
    private int player_count;
    public AudioClip[] postGameSfx;

    public Transform Curtain, ColorCurtain;
    public SpriteRenderer color_curtain_render;
    [SerializeField]
    private SpriteRenderer spotlight, spotlight2;

    public GameObject FastFeatherPrefab;
    public Transform player1Pos, player2Pos;

    private Transform t_arrow;
    public SpriteRenderer backdrop_back, backdrop_alt, menuText_stageselect, menuTextBack_stageselect, menuText_retry, menuTextBack_retry, menuText_retryflipped, menuTextBack_retryflipped;
    public SpriteRenderer menuText_title, menuTextBack_title, menu_arrow;
    public TextMesh text_label2, menu_Next, menu_Quit;
    public SpriteRenderer replay_frame;

    /// <summary>
    /// Per-side counters changed by AddFeather; which player feeds which counter depends on
    /// player_count.
    /// </summary>
    int leftTopCur, leftBotCur, rightTopCur, rightBotCur;

    public Sprite featherPoint, heartPoint, markerPip;

    PlayReplay replay;
    /// <summary>
    /// closeCurtain, closeColorCurtain and shrinkLosingPlayer are one-way flags that Update acts on
    /// every frame once set; didRightWin and isTutorial pick branches in the coroutines.
    /// </summary>
    bool closeCurtain, closeColorCurtain, shrinkLosingPlayer, didRightWin, isTutorial;


    void Awake()
    {

        matchEndCharAnimatorL = player1Pos.GetComponent<Animator>();
        matchEndCharAnimatorR = player2Pos.GetComponent<Animator>();

        float normalScale = transform.localScale.x;
        // Rescales x by the screen aspect relative to 16:9. At 1024x768, x becomes 0.5625 × 1.333
        // = 0.75 of its authored value; at 1920x1080 it is unchanged.
        normalScale = (transform.localScale.x * 9.0f / 16.0f) * Screen.width / Screen.height;
        transform.localScale = new Vector3(normalScale, 1, 1);

        GM = GameManager.Instance;
        CM = GameManager.Instance.CM;
        // The replay is optional: with no object tagged ReplayCamera, replay stays null and
        // SetPlayerWin skips playback.
        GameObject replayObj = GameObject.FindGameObjectWithTag("ReplayCamera");
        if (replayObj != null)
        {
            replay = replayObj.GetComponent<PlayReplay>();
        }

        t_arrow = menu_arrow.transform;
        // -4.3 is the same arrow height that Update uses for option 1.
        if (isTutorial)
        {
            t_arrow.localPosition = new Vector3(t_arrow.localPosition.x, -4.3f, t_arrow.localPosition.z);
        }
    }

    /// <summary>
    /// Stores the three palette colors read by the later methods. color1 is the right side's text
    /// color, color2 the left's, and color3 is used for curtain, spotlights, menu text and name
    /// outlines. Also hides spotlight2 and backdrop_alt, which only the multi-player tutorial path
    /// turns back on. Must run before SetPlayerWin and the coroutines read these fields.
    /// </summary>
    public void SetupColors(Color col1, Color col2, Color col3)
    {
        color1 = col1;
        color2 = col2;
        color3 = col3;

        color_curtain_render.color = color3;
        spotlight.color = color3;
        spotlight2.color = color3;
        spotlight2.enabled = false;
        backdrop_alt.enabled = false;
        menuText_stageselect.color = color3;
        menuTextBack_stageselect.color = color3;
        menuText_retry.color = color3;
        menuTextBack_retry.color = color3;
        menuText_retryflipped.color = color3;
        menuTextBack_retryflipped.color = color3;
        menuText_title.color = color3;
        menuTextBack_title.color = color3;
        menu_arrow.color = color1;
        replay_frame.color = color3;
    }

    /// <summary>
    /// Coroutine started by SetPlayerWin. It hides every name label. In a match it then animates
    /// the loser, drops the color curtain and bursts feathers; in a tutorial it arranges the
    /// characters and backdrop. Both paths end by setting the curtain flag and starting
    /// OpenSpotlight.
    /// </summary>
    IEnumerator BeginAnimationSequence()
    {
        // disable character names
        Transform CharacterBaseRight = GameObject.Find("CharacterBaseRight").transform;
        // GameObject.Find only returns active objects, so both character bases must be active here
        // or the Find calls below fail on a null reference.
        Transform CharacterBaseLeft = GameObject.Find("CharacterBaseLeft").transform;

        CharacterBaseRight.Find("PlayerName").gameObject.SetActive(false);
        CharacterBaseLeft.Find("PlayerName").gameObject.SetActive(false);
        CharacterBaseRight.Find("PartnerName").gameObject.SetActive(false);
        CharacterBaseLeft.Find("PartnerName").gameObject.SetActive(false);
        CharacterBaseRight.Find("PlayerNameOutline").gameObject.SetActive(false);
        CharacterBaseLeft.Find("PlayerNameOutline").gameObject.SetActive(false);
        CharacterBaseRight.Find("PartnerNameOutline").gameObject.SetActive(false);
        CharacterBaseLeft.Find("PartnerNameOutline").gameObject.SetActive(false);

        // Turns on this object's camera so the end screen renders.
        GetComponent<Camera>().enabled = true;
        if (!isTutorial)
        {
            // When the right side won, the losing animation plays on the left character; otherwise
            // it plays on the right.
            if (didRightWin)
            {
                matchEndCharAnimatorL.SetInteger("CharacterState", 1);
            }
            else
            {
                matchEndCharAnimatorR.SetInteger("CharacterState", 1);
            }

            yield return new WaitForSeconds(1.5f);
            closeColorCurtain = true;
            StartCoroutine("OpenSpotlight", 1);

            // From here on, Update shrinks the loser and lifts it upward every frame.
            shrinkLosingPlayer = true;
            // Spawns 100 feathers at the loser's position. All of them are pushed along this
            // object's up vector and tinted color1 when the right side won, color2 otherwise.
            for (int i = 0; i < 100; i++)
            {
                GameObject newFeather;
                if (didRightWin)
                {
                    newFeather = Instantiate(FastFeatherPrefab, new Vector3(player1Pos.position.x, player1Pos.position.y, player1Pos.position.z), Quaternion.identity) as GameObject;
                }
                else
                {
                    newFeather = Instantiate(FastFeatherPrefab, new Vector3(player2Pos.position.x, player2Pos.position.y, player2Pos.position.z), Quaternion.identity) as GameObject;
                }
                newFeather.GetComponent<FastFeather>().direction = transform.up;
                newFeather.GetComponent<SpriteRenderer>().color = didRightWin ? color1 : color2;
            }
        }
        else if (isTutorial)
        {

            // Single-player tutorial: the other side is deactivated and the remaining base moves
            // to x -5.75, where OpenSpotlight also places the spotlight.
            if (player_count <= 1)
            {
                if (didRightWin)
                {
                    GameObject CharacterLeft = GameObject.Find("CharacterBaseLeft");
                    CharacterLeft.SetActive(false);
                    CharacterBaseRight.localPosition = new Vector3(-5.75f, CharacterBaseRight.localPosition.y, CharacterBaseRight.localPosition.z);
                }
                else
                {
                    GameObject CharacterRight = GameObject.Find("CharacterBaseRight");
                    CharacterRight.SetActive(false);
                    CharacterBaseLeft.localPosition = new Vector3(-5.75f, CharacterBaseLeft.localPosition.y, CharacterBaseLeft.localPosition.z);
                }
            }
            else
            {
                // Multi-player tutorial: flips backdrop_back to the other palette color and gives
                // backdrop_alt the remaining one, so color1 and color2 both end up on screen.
                if (backdrop_back.color == color1)
                {
                    backdrop_back.color = color2;
                    backdrop_alt.color = color1;
                }
                else
                {
                    backdrop_back.color = color1;
                    backdrop_alt.color = color2;
                }
                backdrop_alt.enabled = true;
            }
            yield return new WaitForSeconds(1f);
            // In a tutorial both characters play the winning state.
            matchEndCharAnimatorR.SetInteger("CharacterState", 2);
            matchEndCharAnimatorL.SetInteger("CharacterState", 2);
            yield return new WaitForSeconds(1.5f);
            closeColorCurtain = true;
            StartCoroutine("OpenSpotlight", 1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Vertical input from any device; in a tutorial it is read but ignored, so the selection
        // never changes there.
        bool up = CM.AnyDeviceGetAxis(ChambaraInput.InputType.VerticalUp);
        bool down = CM.AnyDeviceGetAxis(ChambaraInput.InputType.VerticalDown);

        if (!isTutorial)
        {
            if (up || down)
            {
                if (canSelect)
                {
                    if (up)
                    {
                        // Wraps between the two options: up from 0 gives 1, and down from 1 gives
                        // 0. Up and down in the same frame cancel out, but the scroll sound still
                        // plays.
                        selection--;
                        if (selection < 0)
                        {
                            selection = 1;
                        }
                    }

                    if (down)
                    {
                        selection++;
                        if (selection > 1)
                        {
                            selection = 0;
                        }
                    }


                    // Option 0 sits at arrow y -3.5 and option 1 at -4.3; the selectionMade check
                    // stops the arrow from moving after a choice.
                    if (selection == 0 && !selectionMade)
                    {
                        t_arrow.localPosition = new Vector3(t_arrow.localPosition.x, -3.5f, 8.3f);
                        AudioManager.PostEvent("Play_ui_cm_scroll", gameObject);


                    }
                    else if (selection == 1 && !selectionMade)
                    {
                        t_arrow.localPosition = new Vector3(t_arrow.localPosition.x, -4.3f, t_arrow.localPosition.z);
                        AudioManager.PostEvent("Play_ui_cm_scroll", gameObject);
                    }
                }
            }
        }

        // Confirm fires once. selectionMade is set after either branch so later presses are
        // ignored, and canSelect turns false when it is recomputed at the end of this frame.
        if (canSelect && CM.AnyDeviceGetKeyDown(ChambaraInput.InputType.Action1) && !selectionMade)
        {
            if (selection == 0)
            {
                AudioManager.PostEvent("Play_ui_cm_confirm", gameObject);
                GM.seshMode = GameManager.SessionMode.ToStageSelect;
                canSelect = false;
                closeCurtain = true;
                // CloseCurtain waits 1.5 seconds while Update eases the curtain shut, then loads.
                StartCoroutine("CloseCurtain", 1.5f);
            }
            else if (selection == 1)
            {
                if (canSelect)
                {
                    AudioManager.PostEvent("Play_ui_cm_confirm", gameObject);
                    closeCurtain = true;
                    StartCoroutine("CloseCurtain", 1.5f);
                }
            }

            selectionMade = true;
            isTutorial = false;
        }

        if (canSelect)
        {
            // The arrow bobs horizontally. Its target x is -8 minus sin(4t)/4, so it ranges from
            // -8.25 to -7.75, and the arrow closes 8 × deltaTime of the gap each frame.
            t_arrow.localPosition = Vector3.Lerp(t_arrow.localPosition, new Vector3(-8 - (Mathf.Sin(Time.time * 4) / 4), t_arrow.localPosition.y, 8.3f), Time.deltaTime * 8);
        }

        if (closeCurtain)
        {
            // Each flag eases its transform toward a fixed local target. Lerp covers 4 × deltaTime
            // of the remaining distance per frame, so the motion slows as it nears the target.
            Curtain.localPosition = Vector3.Lerp(Curtain.localPosition, new Vector3(0, .5f, 3.5f), Time.deltaTime * 4);
        }

        if (closeColorCurtain)
        {
            ColorCurtain.localPosition = Vector3.Lerp(ColorCurtain.localPosition, new Vector3(-11.79f, 13, 7.58f), Time.deltaTime * 4);
        }

        if (shrinkLosingPlayer)
        {
            if (didRightWin)
            {
                player1Pos.localScale = Vector3.Lerp(player1Pos.localScale, new Vector3(0, 0, 0), Time.deltaTime * 8);
                // The target is recomputed from the current position, so the loser rises at a
                // steady 4 × 3 = 12 units per second without settling, while its scale shrinks
                // toward zero.
                player1Pos.localPosition = Vector3.Lerp(player1Pos.localPosition, (player1Pos.localPosition + new Vector3(0, 4, 0)), Time.deltaTime * 3);
            }
            else
            {
                player2Pos.localScale = Vector3.Lerp(player2Pos.localScale, new Vector3(0, 0, 0), Time.deltaTime * 8);
                player2Pos.localPosition = Vector3.Lerp(player2Pos.localPosition, (player2Pos.localPosition + new Vector3(0, 4, 0)), Time.deltaTime * 3);
            }
        }

        // Selection is allowed only while the game is not force-paused, the arrow is visible
        // (shown by InputDelay) and no choice has been made.
        canSelect = !GM.pauseManager.forcePaused && t_arrow.gameObject.activeSelf && !selectionMade;
        
    }

    /// <summary>
    /// Started by name from BeginAnimationSequence. It positions the spotlight(s) for the result,
    /// waits 2 seconds and shows them. It then plays the winner's state 2 animation and fills in
    /// the name labels for the sides still shown.
    /// </summary>
    IEnumerator OpenSpotlight()
    {
        // The menu labels take the arrow's color, which SetPlayerWin chose from the winning side.
        menu_Next.color = menu_arrow.color;
        menu_Quit.color = menu_arrow.color;

        if (isTutorial)
        {
            if (player_count > 1)
            {
                Transform spotlightTransform = spotlight2.GetComponent<Transform>();
                Vector3 position = spotlightTransform.position;
                position.x = player1Pos.position.x;
                spotlightTransform.position = position;
            }
            else
            {
                // Single-player tutorial: matches the x of -5.75 that the character base was moved
                // to.
                Transform spotlightTransform = spotlight.GetComponent<Transform>();
                Vector3 position = spotlightTransform.localPosition;
                position.x = -5.75f;
                spotlightTransform.localPosition = position;
            }
        }
        else
        {
            // When the left side won, the spotlight moves over player1Pos; after a right-side win
            // it keeps its placed position.
            if (!didRightWin)
            {
                Transform spotlightTransform = spotlight.GetComponent<Transform>();
                Vector3 position = spotlightTransform.position;
                position.x = player1Pos.position.x;
                spotlightTransform.position = position;
            }
        }
       
        yield return new WaitForSeconds(2);
        spotlight.enabled = true;
        if (isTutorial && player_count > 1)
        {
            spotlight2.enabled = true;
        }
        
        if (didRightWin)
        {
            matchEndCharAnimatorR.SetInteger("CharacterState", 2);
        }
        else
        {
            matchEndCharAnimatorL.SetInteger("CharacterState", 2);
        }

        // enable character names
        if (isTutorial)
        {
            // Single-player tutorial: the remaining side shows the user behind control slot 0, in
            // color1 text with a color3 outline whichever side it is.
            if (player_count < 2)
            {
                if (didRightWin)
                {
                    Transform CharacterBaseRight = GameObject.Find("CharacterBaseRight").transform;
                    CharacterBaseRight.Find("PlayerName").gameObject.SetActive(true);
                    String username = GM.getUsernameByID(GM.getPlayersControlNum(0));
                    CharacterBaseRight.Find("PlayerName").GetComponent<TextMesh>().text = username;
                    CharacterBaseRight.Find("PlayerName").GetComponent<TextMesh>().color = color1;
                    CharacterBaseRight.Find("PlayerNameOutline").gameObject.SetActive(true);
                    CharacterBaseRight.Find("PlayerNameOutline").GetComponent<TextMesh>().text = username;
                    CharacterBaseRight.Find("PlayerNameOutline").GetComponent<TextMesh>().color = color3;
                }
                else
                {
                    Transform CharacterBaseLeft = GameObject.Find("CharacterBaseLeft").transform;
                    CharacterBaseLeft.Find("PlayerName").gameObject.SetActive(true);
                    String username = GM.getUsernameByID(GM.getPlayersControlNum(0));
                    CharacterBaseLeft.Find("PlayerName").GetComponent<TextMesh>().text = username;
                    CharacterBaseLeft.Find("PlayerName").GetComponent<TextMesh>().color = color1;
                    CharacterBaseLeft.Find("PlayerNameOutline").gameObject.SetActive(true);
                    CharacterBaseLeft.Find("PlayerNameOutline").GetComponent<TextMesh>().text = username;
                    CharacterBaseLeft.Find("PlayerNameOutline").GetComponent<TextMesh>().color = color3;
                }
            }
            else
            {
                Transform CharacterBaseRight = GameObject.Find("CharacterBaseRight").transform;
                Transform CharacterBaseLeft = GameObject.Find("CharacterBaseLeft").transform;

                // Multi-player tutorial names both sides. Right shows the player from
                // GetPlayerIndex(1) in color1, left the one from GetPlayerIndex(0) in color2. With
                // more than two players, each side also shows that player's partner.
                int firstPlayer = PlayerTeamBitMask.GetPlayerIndex(1);
                CharacterBaseRight.Find("PlayerName").gameObject.SetActive(true);
                CharacterBaseRight.Find("PlayerName").GetComponent<TextMesh>().text = GM.getUsernameByID(firstPlayer);
                CharacterBaseRight.Find("PlayerName").GetComponent<TextMesh>().color = color1;
                CharacterBaseRight.Find("PlayerNameOutline").gameObject.SetActive(true);
                CharacterBaseRight.Find("PlayerNameOutline").GetComponent<TextMesh>().text = GM.getUsernameByID(firstPlayer);
                CharacterBaseRight.Find("PlayerNameOutline").GetComponent<TextMesh>().color = color3;

                firstPlayer = PlayerTeamBitMask.GetPlayerIndex(0);
                CharacterBaseLeft.Find("PlayerName").gameObject.SetActive(true);
                CharacterBaseLeft.Find("PlayerName").GetComponent<TextMesh>().text = GM.getUsernameByID(firstPlayer);
                CharacterBaseLeft.Find("PlayerName").GetComponent<TextMesh>().color = color2;
                CharacterBaseLeft.Find("PlayerNameOutline").gameObject.SetActive(true);
                CharacterBaseLeft.Find("PlayerNameOutline").GetComponent<TextMesh>().text = GM.getUsernameByID(firstPlayer);
                CharacterBaseLeft.Find("PlayerNameOutline").GetComponent<TextMesh>().color = color3;

                if (player_count > 2)
                {
                    firstPlayer = PlayerTeamBitMask.GetPlayerIndex(1);
                    CharacterBaseRight.Find("PartnerName").gameObject.SetActive(true);
                    CharacterBaseRight.Find("PartnerName").GetComponent<TextMesh>().text = GM.getUsernameByID(PlayerTeamBitMask.GetPartner(firstPlayer));
                    CharacterBaseRight.Find("PartnerName").GetComponent<TextMesh>().color = color1;
                    CharacterBaseRight.Find("PartnerNameOutline").gameObject.SetActive(true);
                    CharacterBaseRight.Find("PartnerNameOutline").GetComponent<TextMesh>().text = GM.getUsernameByID(PlayerTeamBitMask.GetPartner(firstPlayer));
                    CharacterBaseRight.Find("PartnerNameOutline").GetComponent<TextMesh>().color = color3;

                    firstPlayer = PlayerTeamBitMask.GetPlayerIndex(0);
                    CharacterBaseLeft.Find("PartnerName").gameObject.SetActive(true);
                    CharacterBaseLeft.Find("PartnerName").GetComponent<TextMesh>().text = GM.getUsernameByID(PlayerTeamBitMask.GetPartner(firstPlayer));
                    CharacterBaseLeft.Find("PartnerName").GetComponent<TextMesh>().color = color2;
                    CharacterBaseLeft.Find("PartnerNameOutline").gameObject.SetActive(true);
                    CharacterBaseLeft.Find("PartnerNameOutline").GetComponent<TextMesh>().text = GM.getUsernameByID(PlayerTeamBitMask.GetPartner(firstPlayer));
                    CharacterBaseLeft.Find("PartnerNameOutline").GetComponent<TextMesh>().color = color3;
                }
            }
        }
        else
        {
            // In a match only the winning side gets names, plus a partner label when more than two
            // players took part.
            if (didRightWin)
            {
                Transform CharacterBaseRight = GameObject.Find("CharacterBaseRight").transform;
                int firstPlayer = PlayerTeamBitMask.GetPlayerIndex(1);
                CharacterBaseRight.Find("PlayerName").gameObject.SetActive(true);
                CharacterBaseRight.Find("PlayerName").GetComponent<TextMesh>().text = GM.getUsernameByID(firstPlayer);
                CharacterBaseRight.Find("PlayerName").GetComponent<TextMesh>().color = color1;
                CharacterBaseRight.Find("PlayerNameOutline").gameObject.SetActive(true);
                CharacterBaseRight.Find("PlayerNameOutline").GetComponent<TextMesh>().text = GM.getUsernameByID(firstPlayer);
                CharacterBaseRight.Find("PlayerNameOutline").GetComponent<TextMesh>().color = color3;

                if (player_count > 2)
                {
                    CharacterBaseRight.Find("PartnerName").gameObject.SetActive(true);
                    CharacterBaseRight.Find("PartnerName").GetComponent<TextMesh>().text = GM.getUsernameByID(PlayerTeamBitMask.GetPartner(firstPlayer));
                    CharacterBaseRight.Find("PartnerName").GetComponent<TextMesh>().color = color1;
                    CharacterBaseRight.Find("PartnerNameOutline").gameObject.SetActive(true);
                    CharacterBaseRight.Find("PartnerNameOutline").GetComponent<TextMesh>().text = GM.getUsernameByID(PlayerTeamBitMask.GetPartner(firstPlayer));
                    CharacterBaseRight.Find("PartnerNameOutline").GetComponent<TextMesh>().color = color3;
                }

            }
            else
            {
                Transform CharacterBaseLeft = GameObject.Find("CharacterBaseLeft").transform;
                if (CharacterBaseLeft != null)
                {
                    int firstPlayer = PlayerTeamBitMask.GetPlayerIndex(0);
                    CharacterBaseLeft.Find("PlayerName").gameObject.SetActive(true);
                    CharacterBaseLeft.Find("PlayerName").GetComponent<TextMesh>().text = GM.getUsernameByID(firstPlayer);
                    CharacterBaseLeft.Find("PlayerName").GetComponent<TextMesh>().color = color2;
                    CharacterBaseLeft.Find("PlayerNameOutline").gameObject.SetActive(true);
                    CharacterBaseLeft.Find("PlayerNameOutline").GetComponent<TextMesh>().text = GM.getUsernameByID(firstPlayer);
                    CharacterBaseLeft.Find("PlayerNameOutline").GetComponent<TextMesh>().color = color3;

                    if (player_count > 2)
                    {
                        CharacterBaseLeft.Find("PartnerName").gameObject.SetActive(true);
                        CharacterBaseLeft.Find("PartnerName").GetComponent<TextMesh>().text = GM.getUsernameByID(PlayerTeamBitMask.GetPartner(firstPlayer));
                        CharacterBaseLeft.Find("PartnerName").GetComponent<TextMesh>().color = color2;
                        CharacterBaseLeft.Find("PartnerNameOutline").gameObject.SetActive(true);
                        CharacterBaseLeft.Find("PartnerNameOutline").GetComponent<TextMesh>().text = GM.getUsernameByID(PlayerTeamBitMask.GetPartner(firstPlayer));
                        CharacterBaseLeft.Find("PartnerNameOutline").GetComponent<TextMesh>().color = color3;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Entry point once a match ends. It records the winner and player count and colors the
    /// backdrop and arrow: a right win gives a color2 backdrop and color1 arrow, a left win the
    /// reverse. It then plays the replay if one was found, enables this component so Update runs,
    /// and starts InputDelay and BeginAnimationSequence. It reads the colors from SetupColors and
    /// the flag from SetTutorialBool, so both must be called first.
    /// </summary>
    public void SetPlayerWin(bool rightWon, ReplayData replayData, int pCount, int p1points, int p2points, int p3points, int p4points)
    {
        color_curtain_render.color = color3;
        didRightWin = rightWon;
        if (rightWon)
        {
            backdrop_back.color = color2;
            menu_arrow.color = color1;

        }
        else
        {
            backdrop_back.color = color1;
            menu_arrow.color = color2;
        }

        player_count = pCount;

        if (replay != null)
        {
            replay.Play(replayData);
        }

        enabled = true;

        if (isTutorial)
        {
            menuText_title.enabled = false;
            menuTextBack_title.enabled = false;
            menu_Next.GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            menuText_title.color = color3;
            menuTextBack_title.color = color3;
        }
        menuText_retryflipped.color = color3;
        menuTextBack_retryflipped.color = color3;

        // Hidden until InputDelay shows it 2.5 seconds later, which also keeps canSelect false
        // until then.
        t_arrow.gameObject.SetActive(false);
        StartCoroutine("InputDelay", 2.5f);
        AudioManager.PostEvent("Play_sfx_ui_end_celebration", gameObject);
        StartCoroutine("BeginAnimationSequence");

        if (isTutorial)
        {
            t_arrow.localPosition = new Vector3(t_arrow.localPosition.x, -4.3f, t_arrow.localPosition.z);
            // Each slot up to the configured player count gets the achievement, except slots whose
            // control number is -1.
            for (int i = 0; i < GameSettings.PlayerCount.value; ++i)
            {
                int playerIndex = GM.getPlayersControlNum(i);
                if (playerIndex != -1)
                {
                    GM.achievementManager.AwardAchievementToUser(playerIndex, Achievement.ScaredCrowNoMore);
                }
            }
        }
    }

    /// <summary>
    /// Re-enables input after the given delay. Showing the arrow is what keeps canSelect true past
    /// the next Update recompute.
    /// </summary>
    IEnumerator InputDelay(float time)
    {
        yield return new WaitForSeconds(time);
        canSelect = true;
        t_arrow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs a garbage collection, waits while the curtain closes, then asks GameManager to load the
    /// next tour entry. For option 1 it first clears the tour stage list and turns tour mode on.
    /// Option 0 relies on the session mode already set to stage select.
    /// </summary>
    IEnumerator CloseCurtain(float time)
    {
        GC.Collect();
        yield return new WaitForSeconds(time);

        if (selection != 0)
        {
            GM.tourStages.Clear();
            if (GM.isTour != true)
            {
                GM.isTour = true;
            }
        }

        GM.LoadNextInTour();
    }

    /// <summary>
    /// Adjusts the per-side counters for a scoring player index. With two players, scorer 0 lowers
    /// rightTopCur and scorer 1 lowers leftTopCur. With three or four players, scorers 0–3 raise
    /// leftTop, rightTop, leftBot and rightBot in that order. Any other player count or scorer
    /// changes nothing.
    /// </summary>
    public void AddFeather(int scorer)
    {
        if (player_count == 2)
        {
            if (scorer == 0)
            {
                rightTopCur--;
            }
            else if (scorer == 1)
            {
                leftTopCur--;
            }
        }
        if (player_count == 3)
        {
            if (scorer == 0)
            {
                leftTopCur++;
            }
            else if (scorer == 1)
            {
                rightTopCur++;
            }
            else if (scorer == 2)
            {
                leftBotCur++;
            }
            else if (scorer == 3)
            {
                rightBotCur++;
            }
        }
        if (player_count == 4)
        {
            if (scorer == 0)
            {
                leftTopCur++;
            }
            else if (scorer == 1)
            {
                rightTopCur++;
            }
            else if (scorer == 2)
            {
                leftBotCur++;
            }
            else if (scorer == 3)
            {
                rightBotCur++;
            }
        }
    }

    /// <summary>
    /// Must be called before SetPlayerWin, which reads the flag to choose the tutorial layout,
    /// labels and achievements.
    /// </summary>
    public void SetTutorialBool(bool istutorial)
    {
        isTutorial = istutorial;
    }
}
