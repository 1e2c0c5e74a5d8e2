/*
 * Shows a score of up to two digits with sprite renderers. Each digit is a filled number sprite in
 * one color over an outline sprite in a second color.
 */
using UnityEngine;

public class DisplayDigits : MonoBehaviour {

    public SpriteRenderer ones;
    public SpriteRenderer tens;
    public SpriteRenderer ones_out;
    public SpriteRenderer tens_out;
    public Sprite[] Numbers;
    public Sprite[] Outlines;

	// Use this for initialization
	void Start() {
	}

    public void SetScore(int score, Color color, Color color2)
    {
        ones.color = color;
        tens.color = color;
        ones_out.color = color2;
        tens_out.color = color2;
        // Below 10, only the ones digit is shown and both tens renderers are hidden.
        if (score < 10) {
            ones.enabled = true;
            ones.sprite = Numbers[score];
            ones_out.sprite = Outlines[score];
            tens.enabled = false;
            tens_out.enabled = false;
        }
        else {
            // Digits come from the decimal string: 37 gives tens 3 and ones 7. Only the first two
            // characters are read, and Numbers and Outlines need at least ten entries.
            string score_string = score.ToString();
            int ones_score = int.Parse(score_string.Substring(1, 1));
            int tens_score = int.Parse(score_string.Substring(0, 1));
            ones.sprite = Numbers[ones_score];
            ones_out.sprite = Outlines[ones_score];
            ones.enabled = true;
            tens.enabled = true;
            ones_out.enabled = true;
            tens_out.enabled = true;
            tens.sprite = Numbers[tens_score];
            tens_out.sprite = Outlines[tens_score];
        }
    }

    /// <summary>
    /// Enables or disables and tints the SpriteRenderer on each direct child of t; every child must
    /// have one.
    /// </summary>
    public void SetChildRenderers(Transform t, Color color, bool set)
    {
        foreach (Transform child in t)
        {
            child.GetComponent<SpriteRenderer>().enabled = set;
            child.GetComponent<SpriteRenderer>().color = color;
        }
    }
}
