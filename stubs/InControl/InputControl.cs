// Stand-in for InControl.InputControl (InControl input library): one button or axis of a device, with its value in
// this frame and whether it was just pressed or released.
namespace InControl
{
	/// <summary>
	/// One control of a device. Its value is set once a frame; it counts as pressed when at least half way
	/// (a button is 0 or 1, an axis -1 to 1).
	/// </summary>
	public class InputControl
	{
		bool pressedBefore;

		internal InputControl(string handle)
		{
			Handle = handle;
		}

		/// <summary>The control's name (the profile mapping's handle, or the control type's name).</summary>
		public string Handle { get; private set; }

		public float Value { get; private set; }

		public bool IsPressed
		{
			get { return Value >= 0.5f || Value <= -0.5f; }
		}

		/// <summary>Pressed in this frame and not in the one before.</summary>
		public bool WasPressed
		{
			get { return IsPressed && !pressedBefore; }
		}

		/// <summary>Pressed in the frame before and not in this one.</summary>
		public bool WasReleased
		{
			get { return !IsPressed && pressedBefore; }
		}

		public static implicit operator float(InputControl control)
		{
			return control.Value;
		}

		/// <summary>This frame's value.</summary>
		internal void Update(float value)
		{
			pressedBefore = IsPressed;
			Value = value;
		}
	}
}
