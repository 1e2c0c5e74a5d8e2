// Stand-in for UnityEngine.Cursor and CursorLockMode (Unity engine): the mouse pointer's state, kept as data.
namespace UnityEngine
{
	/// <summary>
	/// How the mouse pointer is held.
	/// </summary>
	public enum CursorLockMode
	{
		None,
		Locked
	}

	/// <summary>
	/// The mouse pointer: whether it shows and whether it is locked (kept; there is no pointer).
	/// </summary>
	public static class Cursor
	{
		public static bool visible { get; set; } = true;

		public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
	}
}
