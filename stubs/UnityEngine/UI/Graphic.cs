// Stand-in for UnityEngine.UI.Graphic, Text and Image (Unity UI): data only, nothing is drawn (the host's screen
// listing shows a Text's text and an Image's sprite).
namespace UnityEngine.UI
{
	/// <summary>
	/// A UI element that is drawn in a colour.
	/// </summary>
	public abstract class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	/// <summary>
	/// A UI text.
	/// </summary>
	public class Text : Graphic
	{
		public string text { get; set; } = "";

		public int fontSize { get; set; } = 14;
	}

	/// <summary>
	/// A UI image showing a sprite.
	/// </summary>
	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}
}
