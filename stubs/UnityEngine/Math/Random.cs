// Stand-in for UnityEngine.Random (Unity engine): random numbers from one generator that the host can seed.
namespace UnityEngine
{
	/// <summary>
	/// Random numbers for the game, all drawn from one generator (seeded by InitState for repeatable runs).
	/// </summary>
	public static class Random
	{
		private static System.Random generator = new System.Random();

		/// <summary>Restarts the generator from the given seed.</summary>
		public static void InitState(int seed)
		{
			// A seed gives other numbers than in Unity.
			generator = new System.Random(seed);
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
		}

		/// <summary>An int in [min, max) (max excluded); min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return generator.Next(min, max);
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
