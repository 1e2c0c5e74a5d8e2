/*
 * Per-stage toggle whose highlighting recolors its image and label. SetIncludeStagePick copies a
 * Unity Toggle's isOn into that stage's IncludeInRandom flag, and pressing back does nothing on
 * this widget.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOnOffToggleGroupChild : UIToggle {

    public StagePickScript stagePick;
    public Text labelText;

    public override void SetHighlight(bool highlighted)
    {
        isHighlighted = highlighted;

        if (isHighlighted)
        {
            image.color = highlightColor;
            labelText.color = highlightColor;
        }
        else
        {
            image.color = textColor;
            labelText.color = textColor;
        }
    }

    public void SetIncludeStagePick(Toggle include)
    {
        stagePick.IncludeInRandom = include.isOn;
    }

    public override void OnCancel()
    {
        
    }
}
