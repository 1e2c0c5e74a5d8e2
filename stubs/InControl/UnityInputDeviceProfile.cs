// Stand-in for InControl.UnityInputDeviceProfile, InputControlMapping and the profile's control sources (InControl
// input library): a device described by mappings from keys, mouse buttons and mouse axes (read through
// UnityEngine.Input) to the device's controls.
using System;
using System.Linq;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Where a mapped control's value comes from (a key, two keys as an axis, a mouse button or axis).
	/// </summary>
	public sealed class InputControlSource
	{
		readonly Func<float> read;

		internal InputControlSource(Func<float> read)
		{
			this.read = read;
		}

		internal float GetValue()
		{
			return read();
		}
	}

	/// <summary>
	/// One mapping of a profile: the Source drives the Target control, times Scale; unless Raw, the profile's
	/// dead zones apply and the value is kept within [-1, 1].
	/// </summary>
	public class InputControlMapping
	{
		public string Handle;

		public InputControlType Target;

		public InputControlSource Source;

		public bool Raw;

		public float Scale = 1f;
	}

	/// <summary>
	/// A device profile (the game's custom keyboard/mouse profile derives from it): its name and its mappings.
	/// Where several mappings drive one control, the one furthest from zero counts.
	/// </summary>
	public class UnityInputDeviceProfile
	{
		public string Name;

		public string Meta;

		/// <summary>The platforms the profile is meant for (kept as given).</summary>
		public string[] SupportedPlatforms;

		/// <summary>Kept as given.</summary>
		public float Sensitivity = 1f;

		/// <summary>Values below this (in size) count as zero; the rest is stretched back to [0, 1].</summary>
		public float LowerDeadZone = 0f;

		/// <summary>Values above this (in size) count as full.</summary>
		public float UpperDeadZone = 1f;

		public InputControlMapping[] ButtonMappings = new InputControlMapping[0];

		public InputControlMapping[] AnalogMappings = new InputControlMapping[0];

		/// <summary>Mouse button 0 (left): 1 while held.</summary>
		protected static readonly InputControlSource MouseButton0 = new InputControlSource(() => Input.GetMouseButton(0) ? 1f : 0f);

		/// <summary>Mouse button 1 (right): 1 while held.</summary>
		protected static readonly InputControlSource MouseButton1 = new InputControlSource(() => Input.GetMouseButton(1) ? 1f : 0f);

		/// <summary>The mouse's move across, this frame ("Mouse X").</summary>
		protected static readonly InputControlSource MouseXAxis = new InputControlSource(() => Input.GetAxis("Mouse X"));

		/// <summary>The mouse's move up, this frame ("Mouse Y").</summary>
		protected static readonly InputControlSource MouseYAxis = new InputControlSource(() => Input.GetAxis("Mouse Y"));

		/// <summary>1 while any of the keys is held.</summary>
		protected static InputControlSource KeyCodeButton(params KeyCode[] keys)
		{
			return new InputControlSource(() => keys.Any(Input.GetKey) ? 1f : 0f);
		}

		/// <summary>-1 while the negative key is held, +1 for the positive one, 0 for neither or both.</summary>
		protected static InputControlSource KeyCodeAxis(KeyCode negative, KeyCode positive)
		{
			return new InputControlSource(() => (Input.GetKey(positive) ? 1f : 0f) - (Input.GetKey(negative) ? 1f : 0f));
		}

		/// <summary>This frame's value of the target control, from every mapping that drives it.</summary>
		internal float Read(InputControlType target)
		{
			float value = 0f;
			foreach (InputControlMapping mapping in ButtonMappings.Concat(AnalogMappings).Where(m => m.Target == target))
			{
				float v = mapping.Source.GetValue() * mapping.Scale;
				if (!mapping.Raw)
				{
					float size = Mathf.Clamp01((Mathf.Abs(v) - LowerDeadZone) / (UpperDeadZone - LowerDeadZone));
					v = v < 0f ? -size : size;
				}
				if (Mathf.Abs(v) > Mathf.Abs(value))
				{
					value = v;
				}
			}
			return value;
		}

		/// <summary>The handle of the first mapping driving the target, else the target's name.</summary>
		internal string Handle(InputControlType target)
		{
			InputControlMapping mapping = ButtonMappings.Concat(AnalogMappings).FirstOrDefault(m => m.Target == target);
			return mapping != null ? mapping.Handle : target.ToString();
		}
	}
}
