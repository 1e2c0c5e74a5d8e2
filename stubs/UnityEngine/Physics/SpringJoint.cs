// Stand-in for UnityEngine.SpringJoint (Unity engine): pulls its body back toward a point, damped, so that a pushed
// body swings and comes back.
namespace UnityEngine
{
	/// <summary>
	/// Pulls this object's rigidbody toward connectedAnchor (a world point: no connected body) each physics step,
	/// with a force of spring per metre away, less damper times the body's velocity.
	/// </summary>
	public class SpringJoint : Component
	{
		public float spring { get; set; } = 10f;

		public float damper { get; set; } = 0.2f;

		public Vector3 connectedAnchor { get; set; }

		/// <summary>Called by Physics.Simulate before the bodies move.</summary>
		internal void Pull()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			// Ignores Unity's anchor: pulls from transform.position.
			body.AddForce((connectedAnchor - transform.position) * spring - body.velocity * damper);
		}
	}
}
