// Stand-in for UnityEngine.KeyCode (Unity engine): the keys and mouse buttons the game and its keyboard profile name,
// with the letters, digits, arrows and the usual keys, under Unity's names.
namespace UnityEngine
{
	/// <summary>
	/// A key of the keyboard or a mouse button.
	/// </summary>
	public enum KeyCode
	{
		None,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		UpArrow, DownArrow, LeftArrow, RightArrow,
		Space, Return, Escape, Tab,
		LeftShift, RightShift, RightControl, RightAlt, LeftCommand,
		Mouse0, Mouse1, Mouse2
	}
}
