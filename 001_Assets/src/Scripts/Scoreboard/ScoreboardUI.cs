/*
 * Shows a score as a row of pip sprites, with the layout chosen by player count. SetupScoreboard
 * must run first: it stores the count, caps the number of pips used and colors the frame or
 * background. With two players, updateScore counts pips down, and each lost pip animates and then
 * hides after half a second. With three or four players, pips fill up from the left.
 */
using UnityEngine;
using System.Collections;

public class ScoreboardUI : MonoBehaviour {

    public SpriteRenderer background;
    public SpriteRenderer frame_back;
    public SpriteRenderer frame_front;
    public SpriteRenderer p4background;
    public Animator[] heartAnimator;
    private int state;
    public SpriteRenderer[] pips;
    public Sprite pip_active;
    public Sprite pip_deactive;
    private int maxPipCount;
    private int player_count;

    public void SetupScoreboard(int p_count, int maxScore, Color myColor, Color otherColor, Color col3)
    {
        player_count = p_count;
        // For example, maxScore 3 with 5 pips uses 3 pips, and the last loop hides pips 3 and 4.
        maxPipCount = Mathf.Min(maxScore, pips.Length);

        if(player_count == 2)
        {
            background.color = myColor;
            frame_front.color = myColor;
            frame_back.color = otherColor;
        }
        else
        {
            p4background.color = col3;
        }

        for(int i = 0; i < maxPipCount; i++) {
            if(player_count == 2)
            {
                pips[i].color = col3;
                pips[i].sprite = pip_active;
            }
            
            if(player_count == 3)
            {
                pips[i].color = myColor;
                pips[i].sprite = pip_deactive;
            }else if(player_count == 4)
            {
                pips[i].color = myColor;
                pips[i].sprite = pip_deactive;
            }
        }

        // hide other pips
        for (int i = maxPipCount; i < pips.Length; i++)
        {
            pips[i].enabled = false;
        }
    }
    public void updateScore(int score) {
        if(player_count == 2)
        {
            // Pips left of beginIndex stay active and the rest fade out. With 5 pips and score 2,
            // beginIndex is 3, so pips 0 to 2 stay and 3 and 4 go. A score above the cap makes
            // beginIndex negative, and Mathf.Max clamps it to 0.
            int beginIndex = maxPipCount - score;

            // reactivate pips
            for (int i = 0; i < Mathf.Min(beginIndex, maxPipCount); i++)
            {
                pips[i].sprite = pip_active;
            }
            // deactivate pips
            for (int i = Mathf.Max(beginIndex, 0); i < maxPipCount; i++)
            {
                // Runs only when a distinct inactive sprite is set; the coroutine hides the pip,
                // not this loop.
                if(pip_deactive != null && pip_active != pip_deactive)
                {
                    pips[i].GetComponent<Animator>().SetInteger("State", 2);
                    StartCoroutine(wait(pips[i]));
                }
                
            }
        }
        else if(player_count == 3)
        {
            // Counts up: with score 2 and 5 pips, pips 0 and 1 show active and 2 to 4 show the
            // inactive sprite, or are hidden if there is no distinct inactive sprite.
            int beginIndex = score;
            
            // reactivate pips
            for (int i = 0; i < Mathf.Min(beginIndex, maxPipCount); i++)
            {
                pips[i].sprite = pip_active;
                pips[i].enabled = true;
            }
            // deactivate pips
            for (int i = beginIndex; i < maxPipCount; i++)
            {
                if (pip_deactive == null || pip_active == pip_deactive)
                {
                    pips[i].enabled = false;
                }
                else
                {
                    pips[i].sprite = pip_deactive;
                }

            }
        }
        else if(player_count == 4)
        {
            // Same rule as the three-player layout.
            int beginIndex = score;

            // reactivate pips
            for (int i = 0; i < Mathf.Min(beginIndex, maxPipCount); i++)
            {
                pips[i].sprite = pip_active;
                pips[i].enabled = true;
            }
            // deactivate pips
            for (int i = beginIndex; i < maxPipCount; i++)
            {
                if (pip_deactive == null || pip_active == pip_deactive)
                {
                    pips[i].enabled = false;
                }
                else
                {
                    pips[i].sprite = pip_deactive;
                }

            }
        }
    }
    /// <summary>
    /// The half-second delay lets the State 2 animation play before the pip is hidden.
    /// </summary>
    IEnumerator wait(SpriteRenderer pippin){
        yield return new WaitForSeconds (0.5f);
        pippin.enabled = false;
    }
}
