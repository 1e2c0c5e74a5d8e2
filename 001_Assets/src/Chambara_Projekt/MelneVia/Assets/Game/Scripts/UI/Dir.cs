/// <summary>
/// A direction to move the selection in a menu.
/// </summary>
public enum Dir {
	left,
	up,
	right,
	down
}

/// <summary>
/// Picks, of an element's neighbours, the one in a direction.
/// </summary>
public static class DirNeighbour {
	public static UIChambaraElement Pick(this Dir dir, UIChambaraElement left, UIChambaraElement up, UIChambaraElement right, UIChambaraElement down)
	{
		switch (dir)
		{
			case Dir.left:
				return left;
			case Dir.up:
				return up;
			case Dir.right:
				return right;
			default:
				return down;
		}
	}
}
