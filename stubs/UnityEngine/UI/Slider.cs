// Stand-in for UnityEngine.UI.Slider (Unity UI): a value between a minimum and a maximum telling its listeners
// when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// A value kept within [minValue, maxValue]; a change invokes onValueChanged with the new value.
	/// </summary>
	public class Slider : Behaviour
	{
		/// <summary>The event of a change, with the new value.</summary>
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		public SliderEvent onValueChanged = new SliderEvent();

		float current;

		float min = 0f, max = 1f;

		/// <summary>The lowest value; the value is brought within the new range.</summary>
		public float minValue
		{
			get { return min; }
			set
			{
				min = value;
				this.value = current;
			}
		}

		/// <summary>The highest value; the value is brought within the new range.</summary>
		public float maxValue
		{
			get { return max; }
			set
			{
				max = value;
				this.value = current;
			}
		}

		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, min, max);
				if (v == current)
				{
					return;
				}
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
