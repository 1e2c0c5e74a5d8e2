// Stand-in for InControl.InputManager (InControl input library): the attached devices, the attach/detach events,
// and the once-a-frame update that attaches the custom profiles' devices and the host's pads and reads them all.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// The devices. Set up by InControlManager; from the next frame on it attaches one device per custom profile
	/// and one standard pad device per pad the host connects (detaching those the host disconnects), raising
	/// OnDeviceAttached/OnDeviceDetached, and updates every device at the start of each frame.
	/// </summary>
	public static class InputManager
	{
		/// <summary>Sticks read below this (in size) count as zero.</summary>
		const float StickDeadZone = 0.2f;

		static readonly List<InputDevice> devices = new List<InputDevice>();

		static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();

		/// <summary>The device of each connected host pad.</summary>
		static readonly Dictionary<HostPad, InputDevice> padDevices = new Dictionary<HostPad, InputDevice>();

		/// <summary>The custom profiles' type names, until their devices are attached.</summary>
		static List<string> pendingProfiles;

		public static event Action<InputDevice> OnDeviceAttached;

		public static event Action<InputDevice> OnDeviceDetached;

		/// <summary>The attached devices, in the order they came.</summary>
		public static ReadOnlyCollection<InputDevice> Devices { get { return readOnlyDevices; } }

		internal static bool IsSetUp { get; private set; }

		/// <summary>Starts the manager with the custom profiles named (full type names); their devices come at the next frame.</summary>
		internal static void SetUp(IEnumerable<string> customProfiles)
		{
			IsSetUp = true;
			pendingProfiles = customProfiles.ToList();
		}

		/// <summary>Stops the manager: no devices, no listeners.</summary>
		internal static void TearDown()
		{
			IsSetUp = false;
			pendingProfiles = null;
			devices.Clear();
			padDevices.Clear();
			OnDeviceAttached = null;
			OnDeviceDetached = null;
		}

		/// <summary>
		/// Start of a frame (after UnityEngine.Input has taken the host's state): attaches and detaches devices,
		/// then reads every device's controls.
		/// </summary>
		internal static void Update()
		{
			if (!IsSetUp)
			{
				return;
			}
			if (pendingProfiles != null)
			{
				List<string> names = pendingProfiles;
				pendingProfiles = null;
				foreach (string name in names)
				{
					var profile = (UnityInputDeviceProfile)Activator.CreateInstance(FindType(name));
					Attach(new InputDevice(profile.Name, profile.Meta, profile.Read, profile.Handle));
				}
			}
			foreach (HostPad pad in padDevices.Keys.Where(p => !Host.Pads.Contains(p)).ToList())
			{
				InputDevice device = padDevices[pad];
				padDevices.Remove(pad);
				devices.Remove(device);
				if (OnDeviceDetached != null)
				{
					OnDeviceDetached(device);
				}
			}
			foreach (HostPad pad in Host.Pads.Where(p => p != null && !padDevices.ContainsKey(p)).ToList())
			{
				var device = new InputDevice(pad.name, "Pad " + pad.serial + " (" + pad.name + ")", type => ReadPad(pad, type), type => type.ToString());
				padDevices[pad] = device;
				Attach(device);
			}
			foreach (InputDevice device in devices.ToList())
			{
				device.Update();
			}
		}

		static void Attach(InputDevice device)
		{
			devices.Add(device);
			if (OnDeviceAttached != null)
			{
				OnDeviceAttached(device);
			}
		}

		/// <summary>A pad's control: buttons 0 or 1, the DPad axes from its buttons, sticks past the dead zone.</summary>
		static float ReadPad(HostPad pad, InputControlType type)
		{
			switch (type)
			{
				case InputControlType.LeftStickX:
					return DeadZone(pad.leftX);
				case InputControlType.LeftStickY:
					return DeadZone(pad.leftY);
				case InputControlType.RightStickX:
					return DeadZone(pad.rightX);
				case InputControlType.RightStickY:
					return DeadZone(pad.rightY);
				case InputControlType.DPadX:
					return ReadPad(pad, InputControlType.DPadRight) - ReadPad(pad, InputControlType.DPadLeft);
				case InputControlType.DPadY:
					return ReadPad(pad, InputControlType.DPadUp) - ReadPad(pad, InputControlType.DPadDown);
				default:
					return pad.IsDown(type) ? 1f : 0f;
			}
		}

		/// <summary>A stick axis: zero within the dead zone, the rest stretched back to [-1, 1].</summary>
		static float DeadZone(float value)
		{
			float size = Mathf.Clamp01((Mathf.Abs(value) - StickDeadZone) / (1f - StickDeadZone));
			return value < 0f ? -size : size;
		}

		/// <summary>The type of that full name, in whichever loaded assembly holds it.</summary>
		static Type FindType(string fullName)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).First(t => t != null);
		}
	}
}
