// Stand-in for UnityEngine.Input (Unity engine): keys, mouse buttons and the mouse axes, as the host sets them
// between frames (see HostInput.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The keyboard and mouse as the game reads them. The host's changes take effect at the start of the next
	/// frame; GetKeyDown/GetKeyUp hold for exactly that frame, and a mouse move is the "Mouse X"/"Mouse Y"
	/// value of that frame only.
	/// </summary>
	public static class Input
	{
		/// <summary>Keys the host holds down, applied at the next frame.</summary>
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		/// <summary>Keys the host pressed for one frame: released again after the next frame.</summary>
		static readonly HashSet<KeyCode> once = new HashSet<KeyCode>();

		/// <summary>Keys down in this frame and in the frame before.</summary>
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

		static float pendingX, pendingY, mouseX, mouseY;

		public static bool GetKey(KeyCode key)
		{
			return now.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return now.Contains(key) && !before.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !now.Contains(key) && before.Contains(key);
		}

		/// <summary>
		/// Whether mouse button 0 (left), 1 (right) or 2 (middle) is held.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		/// <summary>
		/// "Mouse X" / "Mouse Y": how far the host moved the mouse for this frame (Y up).
		/// </summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse X":
					return mouseX;
				case "Mouse Y":
					return mouseY;
				default:
					throw new ArgumentException("Input axis " + axisName + " is not set up");
			}
		}

		/// <summary>
		/// The host's change to a key: down (for one frame only when oneFrame) or up.
		/// </summary>
		internal static void Set(KeyCode key, bool down, bool oneFrame)
		{
			if (down)
			{
				held.Add(key);
			}
			else
			{
				held.Remove(key);
			}
			if (down && oneFrame)
			{
				once.Add(key);
			}
			else
			{
				once.Remove(key);
			}
		}

		/// <summary>
		/// The host moves the mouse; the moves add up until the next frame.
		/// </summary>
		internal static void MoveMouse(float dx, float dy)
		{
			pendingX += dx;
			pendingY += dy;
		}

		/// <summary>
		/// Start of a frame: the host's state becomes this frame's, one-frame presses are released for the next.
		/// </summary>
		internal static void Roll()
		{
			before = now;
			now = new HashSet<KeyCode>(held);
			held.ExceptWith(once);
			once.Clear();
			mouseX = pendingX;
			mouseY = pendingY;
			pendingX = pendingY = 0f;
		}

		/// <summary>
		/// No key held, the mouse still (a new run of the host).
		/// </summary>
		internal static void Reset()
		{
			held.Clear();
			once.Clear();
			now = new HashSet<KeyCode>();
			before = new HashSet<KeyCode>();
			pendingX = pendingY = mouseX = mouseY = 0f;
		}
	}
}
