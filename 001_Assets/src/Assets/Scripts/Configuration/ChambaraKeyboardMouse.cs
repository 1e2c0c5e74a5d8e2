/*
 * Defines an InControl device profile that maps keyboard and mouse input onto the virtual gamepad
 * controls the game reads. It applies only on desktop platforms. The constructor sets everything
 * in one pass: name and description, platforms, sensitivity and dead zones, then the button and
 * analog mapping tables. Many targets get two sources, so either input drives the same control.
 * For example, Action2 comes from Tab or Left Shift, and Action4 comes from Q or Right Alt.
 */
namespace ChambaraCustomProfile
{
	using UnityEngine;
	using InControl;

	/// <summary>
	/// InControl builds the device from the values the constructor assigns; the class adds no
	/// methods of its own.
	/// </summary>
	public class ChambaraKeyboardMouse : UnityInputDeviceProfile
	{
		/// <summary>
		/// All settings must be in place before the profile is used, because they are plain
		/// assignments made only here.
		/// </summary>
		public ChambaraKeyboardMouse()
		{
			// Name and Meta are descriptive text for the profile and play no part in the mapping.
			Name = "Keyboard/Mouse";
			Meta = "A keyboard and mouse combination for Chambara (intended for dev).";

			// This profile only works on desktops.
			SupportedPlatforms = new[]
			{
				"Windows",
				"Mac",
				"Linux"
			};

			// A sensitivity of 1 leaves input values unscaled.
			Sensitivity 	= 1.0f;
			// A lower dead zone of 0 means even the smallest input registers.
			LowerDeadZone 	= 0.0f;
			// An upper dead zone of 1 means a value only reads as full at the end of its range.
			UpperDeadZone 	= 1.0f;

			// Several entries share a Target, such as Action1 from both Space and Return, or
			// LeftBumper from a mouse button and Right Shift. Pressing either source produces the
			// same control.
			ButtonMappings = new[]
			{
				new InputControlMapping
				{
					// Handle is only a label for the mapping; Target is the control the game
					// actually sees.
					Handle = "Jump",
					Target = InputControlType.Action1,
					Source = KeyCodeButton( KeyCode.Space ) //spacebar

				},
				new InputControlMapping
				{
					Handle = "Back",
					Target = InputControlType.Action2,
					Source = KeyCodeButton( KeyCode.Tab )
				},
                new InputControlMapping
                {
                    Handle = "Back Alt",
                    Target = InputControlType.Action2,
                    Source = KeyCodeButton( KeyCode.LeftShift )
                },
				new InputControlMapping
				{
					Handle = "Enter",
					Target = InputControlType.Action1,
					Source = KeyCodeButton( KeyCode.Return ) 
				},
				new InputControlMapping
				{
					Handle = "Start",
					Target = InputControlType.Start,
					Source = KeyCodeButton( KeyCode.Escape )
				},
				new InputControlMapping
                {
                    Handle = "Turn",
                    Target = InputControlType.LeftBumper,
                    Source = MouseButton1 //keyboardOnly
                },
                new InputControlMapping
				{
					Handle = "Turn Alt",
					Target = InputControlType.LeftBumper,
					Source = KeyCodeButton( KeyCode.RightShift )
				},
				new InputControlMapping
                {
                    Handle = "Rand",
                    Target = InputControlType.Action3,
                    Source = KeyCodeButton( KeyCode.E ) //keyboardOnly
                },
                new InputControlMapping
                {
                    Handle = "Rand Alt",
                    Target = InputControlType.Action3,
                    Source = KeyCodeButton( KeyCode.RightControl ) 
                },
				new InputControlMapping
                {
                    Handle = "Invert",
                    Target = InputControlType.Action4,
                    Source = KeyCodeButton( KeyCode.Q ) //keyboardOnly
                },
                new InputControlMapping
                {
                    Handle = "Invert Alt",
                    Target = InputControlType.Action4,
                    Source = KeyCodeButton( KeyCode.RightAlt )
                }
				
			};


			// This example shows how to map two keys to the same two target commands.
			// For example, while W & S moves up and down respectively, the up and down arrow keys
			// will do the same. So while the target is InputControlType.LeftStickY, there are
			// actually four keys bound, two as negative and two as positive.

			AnalogMappings = new[]
			{
				new InputControlMapping
				{
					// Triggers are fed from button sources here, so they read as fully off or
					// fully on. The look axes scale the mouse delta by 0.195, so a delta of 10
					// gives a stick value of 1.95. KeyCodeAxis takes the negative key first, so A,
					// S, Left and Down push toward minus.
					Handle = "Mouse R Trigger",
					Target = InputControlType.RightTrigger,
					Source = MouseButton0 //keyboardOnly
				},
				new InputControlMapping
				{
					Handle = "Mouse L Trigger",
					Target = InputControlType.LeftTrigger,
					Source = KeyCodeButton( KeyCode.LeftCommand )
				},
				new InputControlMapping
				{
					Handle = "Move X",
					Target = InputControlType.LeftStickX,
					Source = KeyCodeAxis( KeyCode.A, KeyCode.D )
				},
				new InputControlMapping
				{
					Handle = "Move Y",
					Target = InputControlType.LeftStickY,
					Source = KeyCodeAxis( KeyCode.S, KeyCode.W )
				},
				new InputControlMapping
				{
					Handle = "Move X Alternate",
					Target = InputControlType.LeftStickX,
					Source = KeyCodeAxis( KeyCode.LeftArrow, KeyCode.RightArrow )
				},
				new InputControlMapping
				{
					Handle = "Move Y Alternate",
					Target = InputControlType.LeftStickY,
					Source = KeyCodeAxis( KeyCode.DownArrow, KeyCode.UpArrow )
				},
				new InputControlMapping
				{
					Handle = "Look X",
					Target = InputControlType.RightStickX,
					Source = MouseXAxis,
					Raw    = true,
					Scale  = 0.195f
				},
				new InputControlMapping
				{
					Handle = "Look Y",
					Target = InputControlType.RightStickY,
					Source = MouseYAxis,
					Raw    = true,
					Scale  = 0.195f
				}
			};
		}
	}
}
