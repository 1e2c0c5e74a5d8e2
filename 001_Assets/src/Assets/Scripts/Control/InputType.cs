namespace ChambaraInput
{
	/// <summary>
	/// The buttons and axes the game reads. The button values equal InControl's InputControlType
	/// values of the same name (ChambaraDeviceInControl casts one to the other); the combined
	/// stick-or-DPad directions come after them.
	/// </summary>
	public enum InputType
	{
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
		Horizontal,
		HorizontalLeft,
		HorizontalRight,
		HorizontalLeftNoVert,
		HorizontalRightNoVert,
		Vertical,
		VerticalUp,
		VerticalDown,
		VerticalUpNoHorz,
		VerticalDownNoHorz
	}

	/// <summary>
	/// Which state of a button is asked for.
	/// </summary>
	public enum KeyState
	{
		Key,
		KeyDown,
		KeyUp,
		Axis
	}
}

namespace BelvaNo.Controller
{
	/// <summary>
	/// The kind of device a player chose: 0 (keyboard), 1 (none), 2 (controller).
	/// </summary>
	public enum DeviceID
	{
		Keyboard = 0,
		None = 1,
		Controller = 2
	}
}
