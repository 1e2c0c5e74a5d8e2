// Stand-in for UnityEngine.TextMesh (Unity engine): the text of a 3D text object, data only.
namespace UnityEngine
{
	/// <summary>A 3D text: its string, colour and font size (nothing is drawn; the host's screen listing shows the text).</summary>
	public class TextMesh : Component
	{
		public string text { get; set; } = "";

		public Color color { get; set; } = Color.white;

		public int fontSize { get; set; }
	}
}
