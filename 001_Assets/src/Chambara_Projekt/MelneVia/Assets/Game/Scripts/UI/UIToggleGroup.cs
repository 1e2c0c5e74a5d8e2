using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A menu element holding a group of toggles (the stages to include in random picks):
/// interacting gives the focus to its first toggle; while focused, navigation moves between
/// the toggles and interacting flips the selected one; cancelling takes the focus back.
/// </summary>
public class UIToggleGroup : UIChambaraElement {

	public Text labelText;
	public UIToggle[] toggles;

	/// <summary>
	/// The neighbours in each direction (null where there is none).
	/// </summary>
	public UIChambaraElement up, down, left, right;

	UIToggle focused = null;

	public override void SetHighlight(bool highlight)
	{
		isHighlighted = highlight;
		labelText.color = isHighlighted ? highlightColor : textColor;
	}

	public override bool StealsFocus()
	{
		return true;
	}

	public override bool HasFocus()
	{
		return focused != null;
	}

	/// <summary>
	/// While focused, moves the selection among the toggles and keeps the group selected; else the neighbour.
	/// </summary>
	public override UIChambaraElement NavigateDir(Dir dir)
	{
		if (focused != null)
		{
			UIToggle next = focused.NavigateDir(dir) as UIToggle;
			if (next != null && System.Array.IndexOf(toggles, next) >= 0)
			{
				focused.SetHighlight(false);
				focused = next;
				focused.SetHighlight(true);
			}
			return null;
		}

		return dir.Pick(left, up, right, down);
	}

	public override void OnInteract()
	{
		if (focused == null)
		{
			focused = toggles[0];
			focused.SetHighlight(true);
		}
		else
		{
			focused.OnInteract();
		}
	}

	public override void OnCancel()
	{
		if (focused != null)
		{
			focused.SetHighlight(false);
			focused = null;
		}
	}
}
