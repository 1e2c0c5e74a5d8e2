namespace ChambaraInput
{
	/// <summary>
	/// One player's input device: buttons and axes named by InputType, whatever the hardware.
	/// </summary>
	public abstract class ChambaraDevice
	{
		/// <summary>
		/// The device's name, as its driver gives it.
		/// </summary>
		public string Name;

		/// <summary>
		/// Index of the device among the attached ones.
		/// </summary>
		public int stickID;

		/// <summary>
		/// True once the player has claimed the device (set by the controller manager).
		/// </summary>
		public bool connected;

		public ChambaraDevice(string name, int stick)
		{
			Name = name;
			stickID = stick;
		}

		/// <summary>
		/// Current value of the axis (or analog button) inputType.
		/// </summary>
		public abstract float GetAxis(InputType inputType);

		/// <summary>
		/// True on the frame the axis inputType was pushed past its threshold.
		/// </summary>
		public abstract bool IsAxisFired(InputType inputType);

		/// <summary>
		/// State of the button inputType: held (Key), just pressed (KeyDown) or just released (KeyUp).
		/// </summary>
		public abstract bool GetKeyType(InputType inputType, KeyState state);

		/// <summary>
		/// Sets the two rumble motors.
		/// </summary>
		public abstract void Vibrate(float motor1, float motor2);

		public bool GetKey(InputType inputType)
		{
			return GetKeyType(inputType, KeyState.Key);
		}

		public bool GetKeyDown(InputType inputType)
		{
			return GetKeyType(inputType, KeyState.KeyDown);
		}

		public bool GetKeyUp(InputType inputType)
		{
			return GetKeyType(inputType, KeyState.KeyUp);
		}

		/// <summary>
		/// Sets both rumble motors to the same intensity.
		/// </summary>
		public void Vibrate(float intensity)
		{
			Vibrate(intensity, intensity);
		}
	}
}
