using UnityEngine;

/// <summary>
/// The thrown shuriken (the snare). Sherukin.Throw gives it its velocity and its thrower; while live
/// it flies, and the first opponent it reaches (his body or his "PlayerHitbox", not his other triggers)
/// is ensnared; the thrower and his teammate are not. When it hits anything solid (or after ensnaring)
/// it drops: it is no longer live, and it lies on the ground until a player picks it up.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class SherukinProjectile : MonoBehaviour
{
	/// <summary>
	/// The Sherukin of the player who threw it (or last picked it up).
	/// </summary>
	public Sherukin parent;
	public int parentNumber;

	/// <summary>
	/// True while it flies and can ensnare.
	/// </summary>
	public bool isLive;

	void OnTriggerEnter(Collider other)
	{
		if (!isLive)
		{
			return;
		}
		if (!other.CompareTag("PlayerHitbox"))
		{
			return;
		}
		CharacterControllerChambara character = other.GetComponentInParent<CharacterControllerChambara>();
		if (character != null && IsOpponent(character))
		{
			Ensnare(character);
			Land();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (!isLive)
		{
			return;
		}
		CharacterControllerChambara character = collision.collider.GetComponentInParent<CharacterControllerChambara>();
		if (IsParent(character))
		{
			return; // the thrower's own body: fly on
		}
		if (character != null && IsOpponent(character))
		{
			Ensnare(character);
		}
		Land();
	}

	/// <summary>
	/// Snares the opponent; the shuriken then drops past him to the ground at his feet.
	/// </summary>
	void Ensnare(CharacterControllerChambara character)
	{
		if (character.isAlive)
		{
			character.Ensnare();
		}
		Physics.IgnoreCollision(GetComponent<Collider>(), character.GetComponent<Collider>());
	}

	bool IsParent(CharacterControllerChambara character)
	{
		return character != null && parent != null && character.gameObject == parent.gameObject;
	}

	/// <summary>
	/// A player of the other team than the thrower's.
	/// </summary>
	bool IsOpponent(CharacterControllerChambara character)
	{
		CharacterControllerChambara thrower = parent != null ? parent.GetComponent<CharacterControllerChambara>() : null;
		return !IsParent(character) && (thrower == null || character.PlayerTeam != thrower.PlayerTeam);
	}

	/// <summary>
	/// Stops the flight: no longer live, it falls and lies where it comes to rest.
	/// </summary>
	void Land()
	{
		isLive = false;
		if (parent != null)
		{
			parent.isLive = false;
		}
		Rigidbody body = GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.useGravity = true;
	}
}
