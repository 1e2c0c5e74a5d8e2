// Stand-in for UnityEngine.Events.UnityEvent<T0> and UnityAction<T0> (Unity engine): an event whose listeners are
// called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// A listener taking one argument.
	/// </summary>
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// An event with one argument (base of the UI controls' change events).
	/// </summary>
	[Serializable]
	public abstract class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		/// <summary>Calls every listener with the argument.</summary>
		public void Invoke(T0 arg0)
		{
			// Calls only AddListener's listeners; Unity also calls persistent ones.
			foreach (UnityAction<T0> call in listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}
