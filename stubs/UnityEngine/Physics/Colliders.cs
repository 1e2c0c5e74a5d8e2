// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider and MeshCollider (Unity engine):
// each is a world-space axis-aligned box from its shape, centre and the transform's scale (boxes never rotate).
namespace UnityEngine
{
	/// <summary>A shape that takes part in the physics step and in raycasts while enabled on an active object.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		/// <summary>The Rigidbody on this object or the nearest parent, if any.</summary>
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>The world-space box.</summary>
		public Bounds bounds
		{
			get
			{
				WorldBox(out Vector3 centre, out Vector3 half);
				return new Bounds(centre, half * 2f);
			}
		}

		/// <summary>The shape's centre in local space.</summary>
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

		/// <summary>Half the box's size for the given (positive) world scale: a unit cube here.</summary>
		internal virtual Vector3 HalfSize(Vector3 scale) { return scale * 0.5f; }

		/// <summary>The world-space box as centre and half size.</summary>
		internal void WorldBox(out Vector3 centre, out Vector3 half)
		{
			Vector3 s = transform.lossyScale;
			centre = transform.TransformPoint(LocalCenter);
			half = HalfSize(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}

		/// <summary>True while the collider takes part: not destroyed, enabled, on an active object.</summary>
		internal bool TakesPart { get { return this != null && enabled && gameObject.activeInHierarchy; } }
	}

	/// <summary>A box of the given size around its centre.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 HalfSize(Vector3 scale) { return Vector3.Scale(size, scale) * 0.5f; }
	}

	/// <summary>A sphere, as the box around it.</summary>
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 HalfSize(Vector3 scale)
		{
			float r = radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z));
			return new Vector3(r, r, r);
		}
	}

	/// <summary>A capsule along the X, Y or Z axis (direction 0, 1, 2), as the box around it.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		public float height { get; set; } = 2f;

		public int direction { get; set; } = 1;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 HalfSize(Vector3 scale)
		{
			float along = direction == 0 ? scale.x : direction == 2 ? scale.z : scale.y;
			float across = direction == 0 ? Mathf.Max(scale.y, scale.z) : direction == 2 ? Mathf.Max(scale.x, scale.y) : Mathf.Max(scale.x, scale.z);
			float r = radius * across;
			float h = Mathf.Max(height * along * 0.5f, r);
			return new Vector3(direction == 0 ? h : r, direction == 1 ? h : r, direction == 2 ? h : r);
		}
	}

	/// <summary>A mesh's collider: no mesh is kept, so it is the unit cube of its transform.</summary>
	public class MeshCollider : Collider
	{
	}
}
