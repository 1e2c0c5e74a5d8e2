/*
 * Base class for navigable menu widgets. UINavigationController calls NavigateDir to move between
 * them and SetHighlight to show the selection, routes confirm and back to OnInteract and OnCancel,
 * and asks StealsFocus after an interaction.
 */
using UnityEngine;

public abstract class UIChambaraElement : MonoBehaviour {
    protected bool isHighlighted = false;

    protected Color



        textColor = Color.black,
        highlightColor = Color.blue,
        backgroundColor = Color.white

    ;

    /// <summary>
    /// Stores the palette, then clears the highlight so that the subclass's SetHighlight repaints
    /// the widget in its unselected colors.
    /// </summary>
    public virtual void SetColors(Color text, Color background, Color highlight )
    {
        textColor = text;
        backgroundColor = background;
        highlightColor = highlight;
        SetHighlight(false);
    }

    public abstract void SetHighlight(bool highlight);
    public virtual bool StealsFocus()
    {
        return false;
    }

    public virtual bool HasFocus()
    {
        return false;
    }

    public abstract UIChambaraElement NavigateDir(Dir dir);
    public abstract void OnInteract();
    public abstract void OnCancel();
}
