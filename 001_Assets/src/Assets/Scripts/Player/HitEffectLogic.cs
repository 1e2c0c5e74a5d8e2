using UnityEngine;

/// <summary>
/// The burst shown where a player is hit: its black parts and white parts take the stage's
/// player materials; it removes itself after its lifetime.
/// </summary>
public class HitEffectLogic : MonoBehaviour
{
	[SerializeField]
	Renderer[] blackParts = new Renderer[0];
	[SerializeField]
	Renderer[] whiteParts = new Renderer[0];
	[SerializeField]
	float lifetime = 2f;

	void Start()
	{
		Destroy(gameObject, lifetime);
	}

	/// <summary>
	/// Gives the black parts the black material and the white parts the white one.
	/// </summary>
	public void ConfigureColors(Material black, Material white)
	{
		foreach (Renderer renderer in blackParts)
		{
			renderer.material = black;
		}
		foreach (Renderer renderer in whiteParts)
		{
			renderer.material = white;
		}
	}
}
