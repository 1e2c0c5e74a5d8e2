// Stand-in host side of the layer settings (no Unity counterpart): the start program and the tests name the game's layers.
namespace UnityEngine
{
	/// <summary>
	/// The host's layers part: the names of the game's layers (its project settings).
	/// </summary>
	public static partial class Host
	{
		/// <summary>
		/// Names layer index (0-31), so that LayerMask.NameToLayer and LayerToName know it.
		/// </summary>
		public static void SetLayer(int index, string name)
		{
			LayerMask.names[index] = name;
		}
	}
}
