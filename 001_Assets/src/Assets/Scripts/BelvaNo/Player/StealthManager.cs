using UnityEngine;

/// <summary>
/// The stealth mode's manager: knows the player characters of the match. Only a scene
/// for that mode holds one, so Instance is null elsewhere.
/// </summary>
public class StealthManager : MonoBehaviour
{
	public static StealthManager Instance { get; private set; }

	/// <summary>
	/// The player characters, by player index (filled by PlayerManager).
	/// </summary>
	public GameObject[] playerCharacter = new GameObject[4];

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
