/*
 * Adapts an InControl InputDevice to the game's ChambaraDevice interface, translating InputType
 * requests into stick, trigger, d-pad and button reads. The wrapped device is looked up lazily by
 * stick index through GetDevice, which every query calls first, so a wrapper created before its
 * pad appears can pick the pad up later. Combined axes merge the left stick and the d-pad by
 * taking whichever has the larger magnitude. The directional variants first clamp both inputs to
 * one sign.
 */
using UnityEngine;
using InControl; // Support for InControl

namespace ChambaraInput
{
	public class ChambaraDeviceInControl : ChambaraDevice
	{
		public InputDevice device = null;

		public ChambaraDeviceInControl (string name, int stick) : base(name, stick) {
			GetDevice ();
		}
			
		public InputDevice GetDevice () {
			// Binds once: after a device is cached it is kept even if InControl's device list
			// changes, and while the list is too short, device stays null.
			if (device == null && InputManager.Devices.Count > stickID) {
				device = InputManager.Devices [stickID];
			}
			return device; // fall back if there are more available InControl devices than connected devices
		}

		public override void Vibrate (float motor1, float motor2){
			GetDevice().Vibrate (motor1, motor2);
		}

		public override float GetAxis (InputType inputType){
			InputDevice device = GetDevice ();

			switch (inputType) {
			case InputType.LeftTrigger:
				return device.GetControl (InputControlType.LeftTrigger).Value;
			case InputType.RightTrigger:
				return device.GetControl (InputControlType.RightTrigger).Value;
			case InputType.RightBumper:
				return device.RightBumper.Value;
			case InputType.LeftStickX:
				return device.LeftStickX.Value;
			case InputType.LeftStickY:
				return device.LeftStickY.Value;
			case InputType.RightStickX:
				return device.RightStickX.Value;
			case InputType.RightStickY:
				return device.RightStickY.Value;
			case InputType.DPadX:
				return device.DPadX;
			case InputType.DPadY:
				return device.DPadY;
			// Picks the stronger of stick and d-pad; for example, stick -0.3 with d-pad 1 gives 1,
			// while stick -0.6 with d-pad 0 gives -0.6.
			case InputType.Horizontal:
				float horizStick = device.LeftStickX.Value;
				float horizDPad = device.DPadX;
				return (Mathf.Abs (horizStick) > Mathf.Abs (horizDPad)) ? horizStick : horizDPad;
			// Both inputs are clamped to zero or below before comparing, so stick 0.8 with d-pad
			// -1 becomes 0 and -1 and returns -1, and pushing right alone returns 0.
			case InputType.HorizontalLeft:
				float horizStickLeft = Mathf.Min (device.LeftStickX.Value, 0);
				float horizDPadLeft = Mathf.Min (device.DPadX, 0);
				return (Mathf.Abs (horizStickLeft) > Mathf.Abs (horizDPadLeft)) ? horizStickLeft : horizDPadLeft;
			case InputType.HorizontalRight:
				float horizStickRight = Mathf.Max (device.LeftStickX.Value, 0);
				float horizDPadRight = Mathf.Max (device.DPadX, 0);
				return (Mathf.Abs (horizStickRight) > Mathf.Abs (horizDPadRight)) ? horizStickRight : horizDPadRight;
			case InputType.Vertical:
				float vertStick = device.LeftStickY.Value;
				float vertDPad = device.DPadY;
				return (Mathf.Abs (vertStick) > Mathf.Abs (vertDPad)) ? vertStick : vertDPad;
			case InputType.VerticalUp:
				float vertStickUp = Mathf.Max (device.LeftStickY.Value, 0);
				float vertDPadUp = Mathf.Max (device.DPadY, 0);
				return (Mathf.Abs (vertStickUp) > Mathf.Abs (vertDPadUp)) ? vertStickUp : vertDPadUp;
			case InputType.VerticalDown:
				float vertStickDown = Mathf.Min (device.LeftStickY.Value, 0);
				float vertDPadDown = Mathf.Min (device.DPadY, 0);
				return (Mathf.Abs (vertStickDown) > Mathf.Abs (vertDPadDown)) ? vertStickDown : vertDPadDown;
			default:
				Debug.LogWarning ("Axis type " + inputType + " not found, defaulting to zero");
				return 0;
			}
		}

		/// <summary>
		/// Reports only the frame in which a direction first registers, using WasPressed, with the
		/// stick's sign deciding the direction for the one-sided cases.
		/// </summary>
		public override bool IsAxisFired (InputType inputType){
			InputDevice device = GetDevice ();
			switch (inputType) {
			case InputType.Horizontal:
				return (device.LeftStickX.WasPressed || device.DPadRight.WasPressed || device.DPadLeft.WasPressed);
			case InputType.HorizontalRight:
				return ((device.LeftStickX.WasPressed && device.LeftStickX > 0) || device.DPadRight.WasPressed);
			// The NoVert cases also require the horizontal magnitude to exceed the vertical one,
			// so a mostly vertical diagonal does not count as a sideways press.
			case InputType.HorizontalRightNoVert:
				return ((device.LeftStickX.WasPressed && device.LeftStickX > 0 && Mathf.Abs(device.LeftStickX) > Mathf.Abs(device.LeftStickY)) || 
					(device.DPadRight.WasPressed && Mathf.Abs(device.DPadX) > Mathf.Abs(device.DPadY)));
			case InputType.HorizontalLeft:
				return ((device.LeftStickX.WasPressed && device.LeftStickX < 0) || device.DPadLeft.WasPressed);
			case InputType.HorizontalLeftNoVert:
				return ((device.LeftStickX.WasPressed && device.LeftStickX < 0 && Mathf.Abs(device.LeftStickX) > Mathf.Abs(device.LeftStickY)) || 
					(device.DPadLeft.WasPressed && Mathf.Abs(device.DPadX) > Mathf.Abs (device.DPadY)));
			case InputType.Vertical:
				return (device.LeftStickY.WasPressed || device.DPadUp.WasPressed || device.DPadDown.WasPressed);
			case InputType.VerticalUp:
				return ((device.LeftStickY.WasPressed && device.LeftStickY > 0) || device.DPadUp.WasPressed);
			case InputType.VerticalUpNoHorz:
				return ((device.LeftStickY.WasPressed && device.LeftStickY > 0 && Mathf.Abs(device.LeftStickY) > Mathf.Abs(device.LeftStickX)) || 
					(device.DPadUp.WasPressed && Mathf.Abs(device.DPadY) > Mathf.Abs(device.DPadX)));
			case InputType.VerticalDown:
				return ((device.LeftStickY.WasPressed && device.LeftStickY < 0) || device.DPadDown.WasPressed);
			case InputType.VerticalDownNoHorz:
				return ((device.LeftStickY.WasPressed && device.LeftStickY < 0 && Mathf.Abs(device.LeftStickY) > Mathf.Abs(device.LeftStickX)) || 
					(device.DPadDown.WasPressed && Mathf.Abs(device.DPadY) > Mathf.Abs(device.DPadX)));
			default:
				return false;
			}
		}

		// Xbox 360 or PS4 controller
		public override bool GetKeyType (InputType inputType, KeyState state){
			InputDevice device = GetDevice ();
			// The InputType's numeric value is reused as an InControl control type, so the two
			// enums must line up for every button queried here.
			InputControlType testType = (InputControlType) inputType;

			switch (state) {
			case KeyState.Key:
				return device.GetControl (testType).IsPressed;
			case KeyState.KeyDown:
				if (inputType == InputType.Options && device.MenuWasPressed) { // manually add menu button to options in early html builds
					return true;
				}

				InputControl testControl = device.GetControl (testType);
				// Only logs when Action2 resolves to InControl's null control; the call still
				// returns that control's WasPressed.
				if (testControl.Handle == "NullInputControl" && testType == InputControlType.Action2) {
					Debug.LogFormat ("\tChambaraDeviceInControl: testControl is null");
				}
				return testControl.WasPressed;
			case KeyState.KeyUp:
				return device.GetControl (testType).WasReleased;
			// Axis state treats the control like a held button.
			case KeyState.Axis:
				return device.GetControl (testType).IsPressed;
			default:
				Debug.LogWarning ("Input not supported - defaulting to false");
				return false;
			}
		}
	}
}
