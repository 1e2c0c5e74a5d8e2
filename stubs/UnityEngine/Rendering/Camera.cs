// Stand-in for UnityEngine.Camera (Unity engine): a camera's settings, data only.
using System.Linq;

namespace UnityEngine
{
	/// <summary>A camera's view settings (nothing is drawn).</summary>
	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		public float fieldOfView { get; set; } = 60f;

		/// <summary>The viewport, in screen fractions.</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public float depth { get; set; }

		/// <summary>The layers the camera shows (all by default).</summary>
		public int cullingMask { get; set; } = -1;

		public Color backgroundColor { get; set; }

		/// <summary>Renders one frame with the shader replacing the objects' own (nothing is drawn here).</summary>
		public void RenderWithShader(Shader shader, string replacementTag)
		{
		}
	}
}
