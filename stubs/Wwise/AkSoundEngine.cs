// Stand-in for AkSoundEngine (Audiokinetic Wwise Unity integration): no sound is played; each call is logged and the RTPC values and states are kept.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Wwise sound engine as the game's AudioManager calls it: events are logged,
/// game parameters (RTPC) and state groups are kept so that they can be read back.
/// </summary>
public static class AkSoundEngine
{
	/// <summary>The last value set for each game parameter (RTPC), by name.</summary>
	public static readonly Dictionary<string, float> RTPCValues = new Dictionary<string, float>();

	/// <summary>The current state of each state group, by group name.</summary>
	public static readonly Dictionary<string, string> States = new Dictionary<string, string>();

	static uint lastPlayingID;

	/// <summary>
	/// Posts the event on the game object: logs it and returns a new playing ID.
	/// </summary>
	public static uint PostEvent(string eventName, GameObject go)
	{
		Debug.Log("AkSoundEngine.PostEvent " + eventName + " on " + (go != null ? go.name : "null"));
		return ++lastPlayingID;
	}

	/// <summary>
	/// Sets a global game parameter (RTPC) value.
	/// </summary>
	public static void SetRTPCValue(string name, float value)
	{
		RTPCValues[name] = value;
		Debug.Log("AkSoundEngine.SetRTPCValue " + name + " = " + value);
	}

	/// <summary>
	/// Sets the current state of a state group.
	/// </summary>
	public static void SetState(string group, string state)
	{
		States[group] = state;
		Debug.Log("AkSoundEngine.SetState " + group + " = " + state);
	}
}
