// Stand-in for UnityEngine.TextAsset (Unity engine): a text file's contents.
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A text file loaded as an asset (Resources.Load).
	/// </summary>
	public class TextAsset : Object
	{
		/// <summary>The file's raw bytes.</summary>
		public byte[] bytes { get; private set; }

		/// <summary>The file's contents as text (UTF-8).</summary>
		public string text { get; private set; }

		/// <summary>An empty text asset.</summary>
		public TextAsset() : this(new byte[0])
		{
		}

		/// <summary>A text asset holding the file's bytes.</summary>
		public TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
			text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
		}

		/// <summary>The text.</summary>
		public override string ToString()
		{
			return text;
		}
	}
}
