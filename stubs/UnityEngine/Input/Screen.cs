// Stand-in for UnityEngine.Screen (Unity engine): the size of the game's window, 1280x720.
namespace UnityEngine
{
	/// <summary>
	/// The screen the game draws to (there is none: a fixed 1280x720).
	/// </summary>
	public static class Screen
	{
		public static int width { get; } = 1280;

		public static int height { get; } = 720;
	}
}
