using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A menu element wrapping a Slider (a volume): interacting takes the focus, and while focused
/// left and right move the value by one step (the Slider's onValueChanged listener, wired in
/// the scene, applies it); cancelling gives the focus back.
/// </summary>
public class UISlider : UIChambaraElement {

	public Slider slider;
	public Image image;

	/// <summary>
	/// The neighbours in each direction (null where there is none).
	/// </summary>
	public UIChambaraElement up, down, left, right;

	[SerializeField]
	float step = 5f;

	bool hasFocus = false;

	/// <summary>
	/// Sets the slider and calls its listeners, also when the value is already there (a restored level of 0).
	/// </summary>
	public void SetSlider(float value)
	{
		if (slider.value == value)
		{
			slider.onValueChanged.Invoke(value);
		}
		slider.value = value;
	}

	public override void SetHighlight(bool highlight)
	{
		isHighlighted = highlight;
		image.color = isHighlighted ? highlightColor : textColor;
	}

	public override bool StealsFocus()
	{
		return true;
	}

	public override bool HasFocus()
	{
		return hasFocus;
	}

	/// <summary>
	/// While focused, left/right change the value and the selection stays; else the neighbour.
	/// </summary>
	public override UIChambaraElement NavigateDir(Dir dir)
	{
		if (hasFocus)
		{
			if (dir == Dir.left)
			{
				slider.value = slider.value - step;
			}
			else if (dir == Dir.right)
			{
				slider.value = slider.value + step;
			}
			return null;
		}

		return dir.Pick(left, up, right, down);
	}

	public override void OnInteract()
	{
		hasFocus = true;
	}

	public override void OnCancel()
	{
		hasFocus = false;
	}
}
