// Stand-in for UnityEngine.Vector2 (Unity engine): a 2D vector of floats with the maths the game calls.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A 2D vector (stick input, mouse look angles, viewport positions).
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public float sqrMagnitude { get { return x * x + y * y; } }

		/// <summary>This vector with length 1 (zero when it is too short to normalise).</summary>
		public Vector2 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		/// <summary>Component-wise product of a and b.</summary>
		public static Vector2 Scale(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x * b.x, a.y * b.y);
		}

		/// <summary>The unsigned angle in degrees between the two vectors (0 when either is zero).</summary>
		public static float Angle(Vector2 from, Vector2 to)
		{
			float denom = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denom < 1e-15f)
			{
				return 0f;
			}
			float dot = Mathf.Clamp((from.x * to.x + from.y * to.y) / denom, -1f, 1f);
			return (float)Math.Acos(dot) * Mathf.Rad2Deg;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator -(Vector2 a)
		{
			return new Vector2(-a.x, -a.y);
		}

		public static Vector2 operator *(Vector2 a, float d)
		{
			return new Vector2(a.x * d, a.y * d);
		}

		public static Vector2 operator *(float d, Vector2 a)
		{
			return new Vector2(a.x * d, a.y * d);
		}

		public static Vector2 operator /(Vector2 a, float d)
		{
			return new Vector2(a.x / d, a.y / d);
		}

		/// <summary>True when the two vectors are closer than 1e-5.</summary>
		public static bool operator ==(Vector2 a, Vector2 b)
		{
			return (a - b).sqrMagnitude < 1e-10f;
		}

		public static bool operator !=(Vector2 a, Vector2 b)
		{
			return !(a == b);
		}

		/// <summary>A Vector2 as a Vector3 with z = 0.</summary>
		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0f);
		}

		/// <summary>A Vector3 as a Vector2, dropping z.</summary>
		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		public override bool Equals(object other)
		{
			return other is Vector2 v && x == v.x && y == v.y;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1})", x, y);
		}
	}
}
