// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers, and the layer names the host hands over.
using System;

namespace UnityEngine
{
	/// <summary>A mask with one bit per layer (0-31); converts to and from int.</summary>
	public struct LayerMask
	{
		/// <summary>The layer names, set by Host.SetLayer; Unity's built-in layers are named from the start.</summary>
		internal static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
		}

		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask layerMask) { return layerMask.mask; }

		public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

		/// <summary>The layer's index, or -1 when no layer has that name.</summary>
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}

		/// <summary>The layer's name, or "" when it has none.</summary>
		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
		}

		/// <summary>The mask of the named layers (unknown names are left out).</summary>
		public static int GetMask(params string[] layerNames)
		{
			int result = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) result |= 1 << layer;
			}
			return result;
		}
	}
}
