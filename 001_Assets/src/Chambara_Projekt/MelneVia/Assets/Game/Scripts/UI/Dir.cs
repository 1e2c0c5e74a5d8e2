/// <summary>
/// A direction to move the selection in a menu.
/// </summary>
public enum Dir {
	left,
	up,
	right,
	down
}
