/*
 * Toggle widget that paints its image and label in the highlight color when selected and in the
 * text color otherwise. Pressing back deactivates the linked navigation controller, which saves
 * the settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOnOffToggle : UIToggle {

    public UINavigationController navigation;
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

    public override void OnCancel()
    {
        navigation.Deactivate();
    }
}
