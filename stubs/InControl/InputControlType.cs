// Stand-in for InControl.InputControlType (InControl input library): the names of a device's controls. The first
// sixteen keep the order and values of the game's ChambaraInput.InputType, which the game casts to this type.
namespace InControl
{
	/// <summary>
	/// Which control of a device: buttons, triggers, stick axes and the DPad.
	/// </summary>
	public enum InputControlType
	{
		/// <summary>
		/// InControl's own enum numbers these values otherwise.
		/// </summary>
		Action1,
		Action2,
		Action3,
		Action4,
		Start,
		Options,
		LeftBumper,
		RightBumper,
		LeftTrigger,
		RightTrigger,
		LeftStickX,
		LeftStickY,
		RightStickX,
		RightStickY,
		DPadX,
		DPadY,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight
	}
}
