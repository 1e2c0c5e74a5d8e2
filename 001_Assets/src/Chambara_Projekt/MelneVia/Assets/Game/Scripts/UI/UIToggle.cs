using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A menu element wrapping an on/off Toggle: interacting flips it, and the Toggle's
/// onValueChanged listener (wired in the scene) applies the setting. Subclasses colour the image.
/// </summary>
public abstract class UIToggle : UIChambaraElement {

	public Toggle toggle;
	public Image image;

	/// <summary>
	/// The neighbours in each direction (null where there is none).
	/// </summary>
	public UIChambaraElement up, down, left, right;

	/// <summary>
	/// Sets the toggle, which calls its listeners.
	/// </summary>
	public void SetToggle(bool isOn)
	{
		toggle.isOn = isOn;
	}

	public override UIChambaraElement NavigateDir(Dir dir)
	{
		return dir.Pick(left, up, right, down);
	}

	public override void OnInteract()
	{
		toggle.isOn = !toggle.isOn;
	}
}
