// Stand-in for UnityEngine.Vector3 (Unity engine): a 3D vector of floats with the maths the game and the stubs call.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A point or direction in 3D space (left-handed: x right, y up, z forward).
	/// </summary>
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		/// <summary>The length of the vector.</summary>
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		/// <summary>The squared length of the vector.</summary>
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		/// <summary>This vector with length 1 (zero when it is too short to normalise).</summary>
		public Vector3 normalized { get { return Normalize(this); } }

		/// <summary>Multiplies this vector component-wise by the given one.</summary>
		public void Scale(Vector3 scale)
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		/// <summary>The vector with length 1 in the direction of v, or zero when v is (almost) zero.</summary>
		public static Vector3 Normalize(Vector3 v)
		{
			float m = v.magnitude;
			return m > 1e-5f ? v / m : zero;
		}

		/// <summary>Linear interpolation from a to b, t clamped to [0, 1].</summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		/// <summary>
		/// Spherical interpolation: turns the direction of a towards that of b and interpolates the length, t clamped to [0, 1].
		/// </summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float ma = a.magnitude;
			float mb = b.magnitude;
			if (ma < 1e-6f || mb < 1e-6f)
			{
				return Lerp(a, b, t);
			}
			Vector3 da = a / ma;
			Vector3 db = b / mb;
			float dot = Mathf.Clamp(Dot(da, db), -1f, 1f);
			float angle = (float)Math.Acos(dot);
			if (angle < 1e-5f)
			{
				return Lerp(a, b, t);
			}
			Vector3 perp = db - da * dot;
			if (perp.sqrMagnitude < 1e-12f)
			{
				// Opposite directions: turn about any axis at right angles to a.
				perp = Cross(da, Math.Abs(da.x) < 0.9f ? right : up);
			}
			perp = perp.normalized;
			float ang = angle * t;
			Vector3 dir = da * (float)Math.Cos(ang) + perp * (float)Math.Sin(ang);
			return dir * (ma + (mb - ma) * t);
		}

		/// <summary>Moves current towards target by at most maxDistanceDelta.</summary>
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float dist = d.magnitude;
			if (dist <= maxDistanceDelta || dist == 0f)
			{
				return target;
			}
			return current + d / dist * maxDistanceDelta;
		}

		/// <summary>The vector shortened to maxLength if it is longer.</summary>
		public static Vector3 ClampMagnitude(Vector3 v, float maxLength)
		{
			if (v.sqrMagnitude > maxLength * maxLength)
			{
				return v.normalized * maxLength;
			}
			return v;
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static float SqrMagnitude(Vector3 v)
		{
			return v.sqrMagnitude;
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>Component-wise product of a and b.</summary>
		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d)
		{
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		/// <summary>True when the two vectors are closer than 1e-5.</summary>
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			return (a - b).sqrMagnitude < 1e-10f;
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Vector3 v && x == v.x && y == v.y && z == v.z;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
