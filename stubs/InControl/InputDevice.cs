// Stand-in for InControl.InputDevice (InControl input library): one input device (the keyboard/mouse profile or a
// pad) with one control for every InputControlType, updated once a frame.
using System;

namespace InControl
{
	/// <summary>
	/// A device: its name, its controls (read through a function of the control type each frame) and the rumble
	/// last asked of it.
	/// </summary>
	public class InputDevice
	{
		readonly InputControl[] controls;

		readonly Func<InputControlType, float> read;

		/// <param name="read">Gives each control's value for this frame.</param>
		/// <param name="handle">Gives each control's handle.</param>
		internal InputDevice(string name, string meta, Func<InputControlType, float> read, Func<InputControlType, string> handle)
		{
			Name = name;
			Meta = meta;
			this.read = read;
			controls = new InputControl[Enum.GetValues(typeof(InputControlType)).Length];
			for (int i = 0; i < controls.Length; i++)
			{
				controls[i] = new InputControl(handle((InputControlType)i));
			}
		}

		public string Name { get; private set; }

		/// <summary>A description telling this device apart from the others.</summary>
		public string Meta { get; private set; }

		/// <summary>The rumble last asked for (kept: nothing shakes).</summary>
		public float LeftMotor { get; private set; }

		public float RightMotor { get; private set; }

		public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }

		public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }

		public InputControl RightStickX { get { return GetControl(InputControlType.RightStickX); } }

		public InputControl RightStickY { get { return GetControl(InputControlType.RightStickY); } }

		public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }

		public InputControl DPadX { get { return GetControl(InputControlType.DPadX); } }

		public InputControl DPadY { get { return GetControl(InputControlType.DPadY); } }

		public InputControl DPadUp { get { return GetControl(InputControlType.DPadUp); } }

		public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }

		public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }

		public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }

		/// <summary>Start or Options was just pressed.</summary>
		public bool MenuWasPressed
		{
			get { return GetControl(InputControlType.Start).WasPressed || GetControl(InputControlType.Options).WasPressed; }
		}

		public InputControl GetControl(InputControlType type)
		{
			return controls[(int)type];
		}

		public void Vibrate(float leftMotor, float rightMotor)
		{
			LeftMotor = leftMotor;
			RightMotor = rightMotor;
		}

		/// <summary>Reads every control for this frame.</summary>
		internal void Update()
		{
			for (int i = 0; i < controls.Length; i++)
			{
				controls[i].Update(read((InputControlType)i));
			}
		}
	}
}
