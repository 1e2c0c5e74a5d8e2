/*
 * Runs the in-match HUD. SetupScoreUI scales the UI to the screen's aspect and colors it, and
 * collects six named player-name text objects. On tour index 1 it fills those names with usernames
 * by team and outlines them; outside practice modes it activates the scoreboards that match the
 * player count. After that, Update fades the names once three seconds have passed, updateScore
 * sends each team's score to its board, DoEndGame hides the frames and boards, and FlashVictory
 * raises the static OnMatchEnd event and shows or hides the finish banner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NotificationsChambara;
using BelvaNo;
using Configuration = BelvaNo.Configuration;
public class MatchUI : MonoBehaviour {

    public SpriteRenderer p2screenFrame;
    public SpriteRenderer p4screenFrame;
    public SpriteRenderer p4screenFrameTutorial;


    public ScoreboardUI p2scoreboard_left;
    public ScoreboardUI p2scoreboard_right;

    public ScoreboardUI p4scoreboard_left;
    public ScoreboardUI p4scoreboard_right;

    public SpriteRenderer practice;
    public SpriteRenderer practice_outline;

    [SerializeField] public SpriteRenderer LeftMatchPoint;
    public SpriteRenderer RightMatchPoint;

    [SerializeField] public SpriteRenderer finish;

    public int player_count;
    /// <summary>
    /// Default only; SetupScoreUI overwrites it with the match's value.
    /// </summary>
    int max_score = 5;

    /// <summary>
    /// True for Timed and Endless modes, which get no scoreboards.
    /// </summary>
    bool isPractice;

    /// <summary>
    /// Seconds since the first Update; the name fade starts once this passes 3.
    /// </summary>
    float timePassed = 0;
    /// <summary>
    /// Set once a name's alpha reaches 0, which stops all further fading.
    /// </summary>
    bool removedNames = false;
    Transform P1Name;
    public Transform P1NameTwoPlayer; //mode1
    Transform P2Name;
    Transform P2NameTwoPlayer; //mode1
    Transform P3Name;
    Transform P4Name;
    //color vars
    Color color1;
    Color color3;
    //event handler
    public static EventHandler OnMatchEnd;

    //list
    List<Transform> playerNamesList = new List<Transform>();

    float fadeSpeed = 1f;

    void OnDestroy()
    {
        OnMatchEnd = null;
    }

    /// <summary>
    /// All six named objects must exist: GameObject.Find returns null when a name is missing, and
    /// .transform on it then throws. Until this runs, playerNamesList is empty and Update fades
    /// nothing.
    /// </summary>
    public void SetupScoreUI(int p_count, int maxScore, GameManager.GameMode mode, Color col1, Color col2, Color col3) {

        player_count = p_count;
        max_score = maxScore;
        isPractice = (mode == GameManager.GameMode.Timed || mode == GameManager.GameMode.Endless);

        color1 = col1;
        color3 = col3;
        // strech to fit screen:
        float scale_x = transform.localScale.x;

        //lets take the scope of the camera - not just black bars - and zoom in with image
        scale_x = transform.localScale.x * (9.0f / 16.0f) * ((float)Screen.width / (float)Screen.height) ;

        // Only x is scaled, by (9/16) times the screen aspect. At 1920x1080 the factor is 1; at
        // 2560x1080 it is 0.5625 * 2.370, about 1.333. y and z are set to 1.
        transform.localScale = new Vector3(scale_x, 1, 1);

        practice.color = color1;
        practice_outline.color = color3;
        Color col3_inv = col3;
        LeftMatchPoint.color = color1;
        RightMatchPoint.color = color1;

        //get player names info
        P1NameTwoPlayer = GameObject.Find("Player1NameTwoPlayer").transform;
        playerNamesList.Add(P1NameTwoPlayer);
        P2NameTwoPlayer = GameObject.Find("Player2NameTwoPlayer").transform;
        playerNamesList.Add(P2NameTwoPlayer);
        P1Name = GameObject.Find("Player1Name").transform;
        playerNamesList.Add(P1Name);
        P2Name = GameObject.Find("Player2Name").transform;
        playerNamesList.Add(P2Name);
        P3Name = GameObject.Find("Player3Name").transform;
        playerNamesList.Add(P3Name);
        P4Name = GameObject.Find("Player4Name").transform;
        playerNamesList.Add(P4Name);

        // The two-player frame is shown in practice modes too.
        if (p_count == 2)
        {
            p2screenFrame.color = Color.black;
            p2screenFrame.gameObject.SetActive(true);
        }

		// Names are written only when currTourIndex is 1. For other values the name objects keep
		// their current text, but they are still faded.
		if (GameManager.Instance.currTourIndex == 1) {
            //if 2 player
            if (p_count == 2)
            {
                // When player 0's team index is 0, player 0 goes in the P1 slot and player 1 in
                // the P2 slot; otherwise the two are swapped.
                if (Configuration.PlayerTeamBitMask.GetTeamIndex(0) == 0) // player 1 on left team
                {
                    P1NameTwoPlayer.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(0);
                    P2NameTwoPlayer.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(1);
                }
                else
                {
                    P1NameTwoPlayer.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(1);
                    P2NameTwoPlayer.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(0);
                }

                //do formatting
                P1NameTwoPlayer.GetComponent<MeshRenderer>().material.color = col3_inv;
                P1NameTwoPlayer.GetComponent<MeshRenderer>().enabled = true;
                CreateTextMeshOuline(P1NameTwoPlayer, Color.black);
                P2NameTwoPlayer.GetComponent<MeshRenderer>().enabled = true;
                P2NameTwoPlayer.GetComponent<MeshRenderer>().material.color = col3_inv;
                CreateTextMeshOuline(P2NameTwoPlayer, Color.black);
            }
            // if 4 player
            else if(p_count == 4)
            {
                if (Configuration.PlayerTeamBitMask.GetTeamIndex(0) == 0) // player 1 on left team
                {
                    // Player 0 and the partner fill P1 and P3, and the remaining two ids fill P2
                    // and P4 in ascending order. For example, partner 2 puts ids 0 and 2 on P1/P3
                    // and ids 1 and 3 on P2/P4. A partner outside 1 to 3 leaves P2 and P4
                    // unchanged.
                    int partner = Configuration.PlayerTeamBitMask.GetPartner(0);

                    P1Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(0); //team1_1
                    P3Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(partner);//team1_2

                    if (partner == 1)
                    {
                        P2Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(2);//team2_1
                        P4Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(3);//team2_2
                    }
                    else if (partner == 2)
                    {
                        P2Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(1); //team2_1
                        P4Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(3); //team2_2
                    }
                    else if (partner == 3)
                    {
                        P2Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(1); //team2_1
                        P4Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(2); //team2_2
                    }
                }
                else
                {
                    int partner = Configuration.PlayerTeamBitMask.GetPartner(0);

                    // Mirror of the branch above: player 0 and the partner take P2 and P4, and the
                    // others take P1 and P3 in ascending order.
                    P2Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(0);
                    P4Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(Configuration.PlayerTeamBitMask.GetPartner(0));

                    if(partner == 1)
                    {
                        P1Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(2);
                        P3Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(3);
                    }
                    else if(partner == 2)
                    {
                        P1Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(1);
                        P3Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(3);
                    }
                    else if (partner == 3)
                    {
                        P1Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(1);
                        P3Name.GetComponent<TextMesh>().text = GameManager.Instance.getUsernameByID(2);
                    }
                }

                //do formatting
                P1Name.GetComponent<MeshRenderer>().enabled = true;
                P1Name.GetComponent<MeshRenderer>().material.color = col3_inv;
                // Each name gets four black outline copies; see CreateTextMeshOuline.
                CreateTextMeshOuline(P1Name, Color.black);
                P2Name.GetComponent<MeshRenderer>().enabled = true;
                P2Name.GetComponent<MeshRenderer>().material.color = col3_inv;
                CreateTextMeshOuline(P2Name, Color.black);
                P3Name.GetComponent<MeshRenderer>().enabled = true;
                P3Name.GetComponent<MeshRenderer>().material.color = col3_inv;
                CreateTextMeshOuline(P3Name, Color.black);
                P4Name.GetComponent<MeshRenderer>().enabled = true;
                P4Name.GetComponent<MeshRenderer>().material.color = col3_inv;
                CreateTextMeshOuline(P4Name, Color.black);
            }
		}

        if (!isPractice)
        {
            if (p_count == 2)
            {
                p2scoreboard_left.gameObject.SetActive(true);
                p2scoreboard_right.gameObject.SetActive(true);

                p2scoreboard_left.SetupScoreboard(p_count, max_score, col1, col2, col3);
                // The right board gets col2 and col1 in swapped order, so each side's two colors
                // are reversed.
                p2scoreboard_right.SetupScoreboard(p_count, max_score, col2, col1, col3);
            }
            else if (p_count == 3)
            {
                // Three players use the four-player boards but no four-player frame.
                p4scoreboard_left.gameObject.SetActive(true);
                p4scoreboard_right.gameObject.SetActive(true);

                p4scoreboard_left.SetupScoreboard(p_count, max_score, col1, col2, col3);
                p4scoreboard_right.SetupScoreboard(p_count, max_score, col2, col1, col3);
            }
            else if (p_count == 4)
            {
                p4screenFrame.color = Color.black;
                p4screenFrame.gameObject.SetActive(true);

                p4scoreboard_left.gameObject.SetActive(true);
                p4scoreboard_right.gameObject.SetActive(true);

                p4scoreboard_left.SetupScoreboard(p_count, max_score, col1, col2, col3);
                p4scoreboard_right.SetupScoreboard(p_count, max_score, col2, col1, col3);
            }
        }
        else {
            
            // A practice match with four players shows only the tutorial frame.
            if (p_count == 4)
            {
                p4screenFrameTutorial.color = Color.black;
                p4screenFrameTutorial.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Builds an outline from four clones of the text, tinted col and parented under the original.
    /// The clones are assigned the original text's local offsets.
    /// </summary>
    void CreateTextMeshOuline(Transform textMesh, Color col)
    {
        string text = textMesh.GetComponent<TextMesh>().text;

        List<GameObject> copies = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            // All copies are made before any is parented. Otherwise a later Instantiate of
            // textMesh would also clone the copies already attached to it.
            GameObject copy = (GameObject)Instantiate(textMesh.gameObject, textMesh.position, textMesh.rotation);
            copy.transform.GetComponent<MeshRenderer>().material.color = col;

            copies.Add(copy);
        }

        for (int i = 0; i < 4; i++)
        {
            copies[i].transform.SetParent(textMesh);
        }

        // The four copies are offset 0.1 up, left, up-right and down, all 0.1 along local z.
        copies[0].transform.localPosition = new Vector3(0, .1f, .1f);
        copies[1].transform.localPosition = new Vector3(-.1f, 0, .1f);
        copies[2].transform.localPosition = new Vector3(.1f, .1f, .1f);
        copies[3].transform.localPosition = new Vector3(0, -.1f, .1f);
    }

    private void Update()
    { 
        timePassed += Time.deltaTime;
        // After 3 s, each frame lerps every name and its outline children 3*deltaTime of the way
        // toward alpha 0. At 60 fps each frame keeps 95% of the current alpha.
        if ((timePassed > 3.0f) && removedNames == false)
        {//fade the names after some time
            foreach (Transform playerName in playerNamesList)
            {
                if (playerName.GetComponent<MeshRenderer>().material.color.a <= 0)
                {
                    // The first name found at or below 0 alpha ends fading for every name, not
                    // only that one.
                    removedNames = true;
                    break;
                }

                Color faded = playerName.GetComponent<MeshRenderer>().material.color;
                Color fadedAlpha = new Color(faded.r, faded.g, faded.b, 0);
                playerName.GetComponent<MeshRenderer>().material.color = Color.Lerp(faded, fadedAlpha, 3f * Time.deltaTime);
                
                foreach (Transform child in playerName)
                {
                    faded = child.GetComponent<MeshRenderer>().material.color;
                    fadedAlpha = new Color(faded.r, faded.g, faded.b, 0);

                    child.GetComponent<MeshRenderer>().material.color = Color.Lerp(faded, fadedAlpha, 3f * Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Team 1 goes to the right board in two-player mode but to the left board with three or four
    /// players. Other team numbers or player counts are ignored.
    /// </summary>
    public void updateScore(int team_num, int score) {
        if (player_count == 2)
        {
            if (team_num == 1)
            {
                p2scoreboard_right.updateScore(score);
            }
            else if (team_num == 2)
            {
                p2scoreboard_left.updateScore(score);
            }
        }
        else if(player_count == 3)
        {
            if (team_num == 1)
            {
                p4scoreboard_left.updateScore(score);
            }
            else if (team_num == 2)
            {
                p4scoreboard_right.updateScore(score);
            }
        }
        else if (player_count == 4)
        {
            if (team_num == 1)
            {
                p4scoreboard_left.updateScore(score);
            }
            else if (team_num == 2)
            {
                p4scoreboard_right.updateScore(score);
            }
        }
    }

    /// <summary>
    /// Hides every frame and board, whether or not it was shown.
    /// </summary>
    public void DoEndGame() {
        p2screenFrame.gameObject.SetActive(false);
        p4screenFrame.gameObject.SetActive(false);

        p2scoreboard_left.gameObject.SetActive(false);
        p2scoreboard_right.gameObject.SetActive(false);

        p4scoreboard_left.gameObject.SetActive(false);
        p4scoreboard_right.gameObject.SetActive(false);

        p4screenFrameTutorial.gameObject.SetActive(false);
    }

    public void StartPractice() {
    }
    public void MatchPoint(bool didLeftScore) {
    }
    /// <summary>
    /// Toggles practice every waitTime, blinkCount times, then forces it off. Starting visible with
    /// blinkCount 3, it goes off, on, then off.
    /// </summary>
    IEnumerator FlashPractice(int blinkCount, float waitTime) {
        while (blinkCount > 0) {
            --blinkCount;
            yield return new WaitForSeconds(waitTime);
            practice.gameObject.SetActive(!practice.gameObject.activeSelf);
            if (blinkCount == 0) {
                practice.gameObject.SetActive(false);
            }
        }
	}
    /// <summary>
    /// OnMatchEnd is raised on every call, before the banner is shown or hidden. When enable is
    /// true, finish is activated and its Animation is played.
    /// </summary>
    public void FlashVictory(bool enable) {
        Notifier.SendEventNotification(OnMatchEnd);
        if (enable)
        {
            finish.gameObject.SetActive(true);
            finish.gameObject.GetComponent<Animation>().Play();
        }
        else {
            finish.gameObject.SetActive(false);
        }
    }

}
