// Stand-in for UnityEngine.UI.Toggle (Unity UI): an on/off switch telling its listeners when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// An on/off switch; setting isOn to a new value invokes onValueChanged with it.
	/// </summary>
	public class Toggle : Behaviour
	{
		/// <summary>The event of a change, with the new value.</summary>
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		bool on = true;

		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value)
				{
					return;
				}
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
