// The host side of the Unity engine stand-in's input (and of the InControl stand-in's pads): keys, the mouse and
// game pads as the start program and the tests set them between frames. Never used by the game.
using System.Collections.Generic;
using InControl;

namespace UnityEngine
{
	/// <summary>
	/// The input part of the host: press, hold and release keys, move the mouse, connect pads and work them.
	/// Every change takes effect at the start of the next frame.
	/// </summary>
	public static partial class Host
	{
		/// <summary>The pads by slot; a free slot (a disconnected pad) holds null.</summary>
		static readonly List<HostPad> pads = new List<HostPad>();

		static int padsEver;

		static bool inputHooked;

		/// <summary>The connected pads by slot (null where none), for the InControl stand-in.</summary>
		internal static IReadOnlyList<HostPad> Pads { get { return pads; } }

		/// <summary>Presses a key (or mouse button) for one frame: it is released again after that frame.</summary>
		public static void Press(KeyCode key)
		{
			HookInput();
			Input.Set(key, true, true);
		}

		/// <summary>Holds a key (or mouse button) down until Release.</summary>
		public static void Hold(KeyCode key)
		{
			HookInput();
			Input.Set(key, true, false);
		}

		public static void Release(KeyCode key)
		{
			HookInput();
			Input.Set(key, false, false);
		}

		/// <summary>Moves the mouse by (dx, dy) (y up): the "Mouse X"/"Mouse Y" values of the next frame.</summary>
		public static void MoveMouse(float dx, float dy)
		{
			HookInput();
			Input.MoveMouse(dx, dy);
		}

		/// <summary>Plugs in a pad under that name, in the first free slot; returns the slot (the pad's index here).</summary>
		public static int ConnectPad(string name)
		{
			HookInput();
			var pad = new HostPad(name, ++padsEver);
			int slot = pads.IndexOf(null);
			if (slot < 0)
			{
				slot = pads.Count;
				pads.Add(pad);
			}
			else
			{
				pads[slot] = pad;
			}
			return slot;
		}

		/// <summary>Unplugs the pad: its device is detached at the next frame and its slot is free again.</summary>
		public static void DisconnectPad(int pad)
		{
			pads[pad] = null;
		}

		/// <summary>Presses a pad button for one frame.</summary>
		public static void PressPad(int pad, InputControlType button)
		{
			pads[pad].Set(button, true, true);
		}

		/// <summary>Holds a pad button down until ReleasePad.</summary>
		public static void HoldPad(int pad, InputControlType button)
		{
			pads[pad].Set(button, true, false);
		}

		public static void ReleasePad(int pad, InputControlType button)
		{
			pads[pad].Set(button, false, false);
		}

		/// <summary>Moves the pad's left (or right) stick to (x, y), each in [-1, 1] (y up); it stays there.</summary>
		public static void SetPadStick(int pad, bool right, float x, float y)
		{
			if (right)
			{
				pads[pad].rightX = x;
				pads[pad].rightY = y;
			}
			else
			{
				pads[pad].leftX = x;
				pads[pad].leftY = y;
			}
		}

		/// <summary>No key held, the mouse still, no pad connected (a new run of the host).</summary>
		internal static void ResetInput()
		{
			Input.Reset();
			pads.Clear();
		}

		/// <summary>Has the engine run the input step at the start of every frame (once, whoever asks first).</summary>
		internal static void HookInput()
		{
			if (inputHooked)
			{
				return;
			}
			inputHooked = true;
			Engine.BeginFrame += InputFrame;
		}

		/// <summary>
		/// The input step, in this order: keys and mouse take the host's state, so do the pads, then InControl's
		/// devices read them.
		/// </summary>
		static void InputFrame()
		{
			Input.Roll();
			foreach (HostPad pad in pads)
			{
				if (pad != null)
				{
					pad.Roll();
				}
			}
			InputManager.Update();
		}
	}

	/// <summary>
	/// One pad the host connected: its buttons and sticks as set between frames (read through InControl's devices).
	/// </summary>
	internal sealed class HostPad
	{
		internal readonly string name;

		/// <summary>Counts every pad ever connected, so that each connection is told apart.</summary>
		internal readonly int serial;

		internal float leftX, leftY, rightX, rightY;

		readonly HashSet<InputControlType> held = new HashSet<InputControlType>();

		readonly HashSet<InputControlType> once = new HashSet<InputControlType>();

		HashSet<InputControlType> now = new HashSet<InputControlType>();

		internal HostPad(string name, int serial)
		{
			this.name = name;
			this.serial = serial;
		}

		/// <summary>Whether the button is down in this frame.</summary>
		internal bool IsDown(InputControlType button)
		{
			return now.Contains(button);
		}

		internal void Set(InputControlType button, bool down, bool oneFrame)
		{
			if (down)
			{
				held.Add(button);
			}
			else
			{
				held.Remove(button);
			}
			if (down && oneFrame)
			{
				once.Add(button);
			}
			else
			{
				once.Remove(button);
			}
		}

		/// <summary>Start of a frame: the host's buttons become this frame's, one-frame presses are released for the next.</summary>
		internal void Roll()
		{
			now = new HashSet<InputControlType>(held);
			held.ExceptWith(once);
			once.Clear();
		}
	}
}
