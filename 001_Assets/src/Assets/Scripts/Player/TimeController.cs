using UnityEngine;

/// <summary>
/// Hit-stop: when a sword hit lands (gotHit), time runs slowly for a moment, then resumes.
/// </summary>
public class TimeController : MonoBehaviour
{
	public static TimeController Instance { get; private set; }

	/// <summary>
	/// Set by a player whose hit landed; the controller starts the hit-stop and clears it.
	/// </summary>
	public bool gotHit;

	[SerializeField]
	float hitStopScale = 0.1f;
	[SerializeField]
	float hitStopDuration = 0.1f; // real seconds

	float hitStopTimer;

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

	void Update()
	{
		if (gotHit)
		{
			gotHit = false;
			if (Time.timeScale == 1f)
			{
				Time.timeScale = hitStopScale;
				hitStopTimer = hitStopDuration;
			}
		}
		else if (hitStopTimer > 0)
		{
			hitStopTimer -= Time.unscaledDeltaTime;
			// leave the time scale alone if something else (pause, bullet time) changed it meanwhile
			if (hitStopTimer <= 0 && Time.timeScale == hitStopScale)
			{
				Time.timeScale = 1f;
			}
		}
	}
}
