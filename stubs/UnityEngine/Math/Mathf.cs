// Stand-in for UnityEngine.Mathf (Unity engine): the float maths helpers the game and the stubs call.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Float maths helpers.
	/// </summary>
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static int Abs(int value)
		{
			return Math.Abs(value);
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Acos(float f)
		{
			return (float)Math.Acos(f);
		}

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}

		public static float Exp(float power)
		{
			return (float)Math.Exp(power);
		}

		/// <summary>The logarithm of f in base p.</summary>
		public static float Log(float f, float p)
		{
			return (float)Math.Log(f, p);
		}

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		/// <summary>value kept within [min, max].</summary>
		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				return min;
			}
			return value > max ? max : value;
		}

		/// <summary>value kept within [0, 1].</summary>
		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		/// <summary>Linear interpolation from a to b, t clamped to [0, 1].</summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		/// <summary>f rounded to the nearest integer (halves to the even one).</summary>
		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}
	}
}
