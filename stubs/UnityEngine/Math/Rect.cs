// Stand-in for UnityEngine.Rect (Unity engine): a 2D rectangle (a camera's viewport rectangle).
namespace UnityEngine
{
	/// <summary>
	/// A rectangle from its lower-left corner (x, y), width and height.
	/// </summary>
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		/// <summary>The lower-left corner (x, y).</summary>
		public Vector2 position
		{
			get { return new Vector2(x, y); }
			set
			{
				x = value.x;
				y = value.y;
			}
		}

		public override string ToString()
		{
			return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
