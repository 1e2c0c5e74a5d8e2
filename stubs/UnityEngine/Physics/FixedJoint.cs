// Stand-in for UnityEngine.FixedJoint (Unity engine): holds its object where it was relative to the connected body.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Keeps this object at the place and turn it had relative to connectedBody when first joined,
	/// moving with that body each physics step.
	/// </summary>
	public class FixedJoint : Component
	{
		[NonSerialized] Rigidbody heldBody;
		[NonSerialized] Vector3 offset;
		[NonSerialized] Quaternion turn;

		public Rigidbody connectedBody { get; set; }

		/// <summary>Called by Physics.Simulate after the bodies moved.</summary>
		internal void Hold()
		{
			if (connectedBody == null)
			{
				heldBody = null;
				return;
			}
			Transform anchor = connectedBody.transform;
			if (heldBody != connectedBody)
			{
				heldBody = connectedBody;
				offset = anchor.InverseTransformPoint(transform.position);
				turn = Quaternion.Inverse(anchor.rotation) * transform.rotation;
			}
			transform.position = anchor.TransformPoint(offset);
			transform.rotation = anchor.rotation * turn;
			Rigidbody own = GetComponent<Rigidbody>();
			if (own != null) own.velocity = connectedBody.velocity;
		}
	}
}
