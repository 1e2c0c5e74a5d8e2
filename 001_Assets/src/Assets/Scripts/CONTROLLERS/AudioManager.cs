using UnityEngine;

/// <summary>
/// The game's door to the Wwise sound engine: every call is handed on to AkSoundEngine.
/// </summary>
public static class AudioManager
{
	/// <summary>
	/// Plays the sound event eventName on the game object go.
	/// </summary>
	public static void PostEvent(string eventName, GameObject go)
	{
		AkSoundEngine.PostEvent(eventName, go);
	}

	/// <summary>
	/// Sets the game parameter name (e.g. Vol_Master, Vol_MX, Vol_SFX) to value.
	/// </summary>
	public static void SetRTPCValue(string name, float value)
	{
		AkSoundEngine.SetRTPCValue(name, value);
	}

	/// <summary>
	/// Sets the state group to state.
	/// </summary>
	public static void SetState(string group, string state)
	{
		AkSoundEngine.SetState(group, state);
	}
}
