// Stand-in for UnityStandardAssets.ImageEffects.BlurOptimized (Unity Standard Assets): the blur image effect's settings only; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// The camera blur effect: its settings are kept, no image is blurred.
	/// </summary>
	public class BlurOptimized : MonoBehaviour
	{
		/// <summary>How many times the image is halved before blurring.</summary>
		public int downsample = 1;

		/// <summary>The blur's spread.</summary>
		public float blurSize = 3.0f;

		/// <summary>How many blur passes are made.</summary>
		public int blurIterations = 2;

		/// <summary>The shader doing the blur.</summary>
		public Shader blurShader;
	}
}
