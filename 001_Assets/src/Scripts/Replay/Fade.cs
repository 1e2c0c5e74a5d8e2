using UnityEngine;

/// <summary>
/// Makes an object see-through in the replay: its renderer gets its own material, faded to alpha.
/// </summary>
public class Fade : MonoBehaviour
{
	[SerializeField]
	float alpha = 0.5f;

	/// <summary>
	/// Gives the renderer its own material copy with the colour's alpha set to the fade.
	/// </summary>
	public void SetMaterials()
	{
		Material material = GetComponent<Renderer>().material;
		Color color = material.color;
		color.a = alpha;
		material.color = color;
	}
}
