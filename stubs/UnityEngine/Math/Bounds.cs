// Stand-in for UnityEngine.Bounds (Unity engine): an axis-aligned box (colliders' and renderers' bounds).
namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned box given by its centre and its half-size (extents).
	/// </summary>
	public struct Bounds
	{
		/// <summary>The centre of the box.</summary>
		public Vector3 center;

		/// <summary>Half the size of the box along each axis.</summary>
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		/// <summary>The full size of the box along each axis.</summary>
		public Vector3 size
		{
			get { return extents * 2f; }
			set { extents = value * 0.5f; }
		}

		/// <summary>The corner with the smallest coordinates.</summary>
		public Vector3 min { get { return center - extents; } }

		/// <summary>The corner with the largest coordinates.</summary>
		public Vector3 max { get { return center + extents; } }

		/// <summary>True when the point is inside the box or on its faces.</summary>
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x
				&& point.y >= lo.y && point.y <= hi.y
				&& point.z >= lo.z && point.z <= hi.z;
		}

		/// <summary>True when the two boxes overlap or touch.</summary>
		public bool Intersects(Bounds other)
		{
			Vector3 lo = min, hi = max, olo = other.min, ohi = other.max;
			return lo.x <= ohi.x && hi.x >= olo.x
				&& lo.y <= ohi.y && hi.y >= olo.y
				&& lo.z <= ohi.z && hi.z >= olo.z;
		}

		/// <summary>Grows the box to take in the point.</summary>
		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			SetMinMax(
				new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z)),
				new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z)));
		}

		/// <summary>Grows the box to take in the other box.</summary>
		public void Encapsulate(Bounds other)
		{
			Encapsulate(other.min);
			Encapsulate(other.max);
		}

		/// <summary>Sets the box from its two corners.</summary>
		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5f;
			center = min + extents;
		}
	}
}
