// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): data only, nothing is heard (the game's sound goes through Wwise).
using System;

namespace UnityEngine
{
	/// <summary>A sound emitter (the game only holds a reference to one).</summary>
	public class AudioSource : Behaviour
	{
	}

	/// <summary>Sound samples: interleaved floats of channels channels at frequency Hz.</summary>
	public class AudioClip : Object
	{
		float[] data = new float[0];

		/// <summary>The length in samples (per channel).</summary>
		public int samples { get; private set; }

		public int channels { get; private set; }

		public int frequency { get; private set; }

		/// <summary>A silent clip of lengthSamples samples per channel.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}

		/// <summary>Copies the samples from offsetSamples on into data, as many as fit.</summary>
		public bool GetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			if (start < 0 || start > this.data.Length) return false;
			// Stops at the clip's end, as SetData does; Unity wraps round to the start.
			Array.Copy(this.data, start, data, 0, Math.Min(data.Length, this.data.Length - start));
			return true;
		}

		/// <summary>Copies data into the clip from offsetSamples on, as much as fits.</summary>
		public bool SetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			if (start < 0 || start > this.data.Length) return false;
			Array.Copy(data, 0, this.data, start, Math.Min(data.Length, this.data.Length - start));
			return true;
		}
	}
}
