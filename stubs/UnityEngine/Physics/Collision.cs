// Stand-in for UnityEngine.Collision, ContactPoint and RaycastHit (Unity engine): what collision messages and casts report.
namespace UnityEngine
{
	/// <summary>Where two colliders touch, and the surface normal there (pointing towards the receiver).</summary>
	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }

		public Vector3 normal { get; internal set; }
	}

	/// <summary>What OnCollisionEnter/Stay/Exit receives: the other collider and the contacts.</summary>
	public class Collision
	{
		/// <summary>The collider that was hit.</summary>
		public Collider collider { get; internal set; }

		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];

		public GameObject gameObject { get { return collider.gameObject; } }

		/// <summary>The other collider's rigidbody, if any.</summary>
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }

		/// <summary>The transform of the other rigidbody, or of the other collider when it has none.</summary>
		public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : collider.transform; } }
	}

	/// <summary>What a raycast or a shape cast hit.</summary>
	public struct RaycastHit
	{
		public Vector3 point { get; set; }

		public Vector3 normal { get; set; }

		public float distance { get; set; }

		public Collider collider { get; internal set; }

		/// <summary>The transform of the hit collider's rigidbody, or of the collider when it has none.</summary>
		public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : collider != null ? collider.transform : null; } }

		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}
}
