using UnityEngine;

/// <summary>
/// The dust puff of a jump or landing ("JumpDust"): takes the player's colour and removes itself
/// after its lifetime.
/// </summary>
public class GroundedEffectsLogic : MonoBehaviour
{
	[SerializeField]
	float lifetime = 1f;

	void Start()
	{
		Destroy(gameObject, lifetime);
	}

	/// <summary>
	/// Colours every renderer of the effect.
	/// </summary>
	public void SetColor(Color color)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
		{
			renderer.material.color = color;
		}
	}
}
