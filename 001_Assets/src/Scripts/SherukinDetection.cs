using UnityEngine;

/// <summary>
/// The pickup trigger on a character: walking over a landed shuriken picks it up, when the
/// character has none.
/// </summary>
public class SherukinDetection : MonoBehaviour
{
	public CharacterControllerChambara myCharacter;

	/// <summary>
	/// True on the frame a shuriken was picked up (set by Sherukin.PickUp).
	/// </summary>
	public bool isPickingUp;

	Sherukin sherukin;

	void Start()
	{
		if (myCharacter == null)
		{
			myCharacter = GetComponentInParent<CharacterControllerChambara>();
		}
		sherukin = myCharacter.GetComponent<Sherukin>();
		sherukin.SetSherukinDetectionScript(this);
	}

	void Update()
	{
		isPickingUp = false;
	}

	void OnTriggerEnter(Collider other)
	{
		TryPickUp(other);
	}

	void OnTriggerStay(Collider other)
	{
		TryPickUp(other);
	}

	void TryPickUp(Collider other)
	{
		if (sherukin == null || isPickingUp || sherukin.sherukinCount > 0 || !myCharacter.isAlive)
		{
			return;
		}
		SherukinProjectile projectile = other.GetComponent<SherukinProjectile>();
		if (projectile != null && !projectile.isLive)
		{
			sherukin.PickUp(projectile, this);
		}
	}
}
