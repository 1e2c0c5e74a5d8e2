// Stand-in for UnityEngine.Animator, AnimatorStateInfo, StateMachineBehaviour and Animation (Unity engine):
// data only, nothing is animated; an Animator keeps its parameters so they can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Plays an animation state machine: here it keeps the parameters the game sets (triggers as bools).</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value) { parameters[name] = value; }

		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

		public void SetFloat(string name, float value) { parameters[name] = value; }

		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }

		public void SetInteger(string name, int value) { parameters[name] = value; }

		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

		/// <summary>Sets the trigger (GetBool reads it) until ResetTrigger.</summary>
		public void SetTrigger(string name) { parameters[name] = true; }

		public void ResetTrigger(string name) { parameters[name] = false; }
	}

	/// <summary>The state an Animator layer is in.</summary>
	public struct AnimatorStateInfo
	{
		/// <summary>How far the state has played (1 = once through).</summary>
		public float normalizedTime { get; internal set; }
	}

	/// <summary>A script attached to an animator state (called by the state machine; nothing calls it here).</summary>
	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	/// <summary>Plays a legacy animation clip: here it only records that it was played.</summary>
	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			isPlaying = true;
			return true;
		}
	}
}
