// Stand-in for UnityEngine.Rigidbody and UnityEngine.ForceMode (Unity engine): a body that Physics.Simulate moves by its velocity.

namespace UnityEngine
{
	/// <summary>How AddForce and AddTorque change a body's motion.</summary>
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	/// <summary>
	/// A body moved by the physics step: gravity and pending forces change its velocity, the velocity moves its transform,
	/// the angular velocity turns it unless freezeRotation is set. A kinematic body is left where it is.
	/// </summary>
	public class Rigidbody : Component
	{
		Vector3 acceleration, angularAcceleration;

		public Vector3 velocity { get; set; }

		/// <summary>Radians per second about the axis.</summary>
		public Vector3 angularVelocity { get; set; }

		public bool useGravity { get; set; } = true;

		public bool isKinematic { get; set; }

		public bool freezeRotation { get; set; }

		public float mass { get; set; } = 1f;

		/// <summary>The centre of mass in the body's local space (AddForceAtPosition turns the body about it).</summary>
		public Vector3 centerOfMass { get; set; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity = Apply(velocity, force, mode, ref acceleration);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			angularVelocity = Apply(angularVelocity, torque, mode, ref angularAcceleration);
		}

		/// <summary>A force at a world point: the force itself, and the torque it makes about the centre of mass.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
		}

		/// <summary>Impulses change the velocity at once; forces and accelerations wait for the next step.</summary>
		Vector3 Apply(Vector3 current, Vector3 amount, ForceMode mode, ref Vector3 pending)
		{
			switch (mode)
			{
				case ForceMode.Force: pending += amount / mass; return current;
				case ForceMode.Acceleration: pending += amount; return current;
				case ForceMode.Impulse: return current + amount / mass;
				default: return current + amount;
			}
		}

		/// <summary>One physics step: pending forces and gravity into the velocity, the velocity into the position and rotation.</summary>
		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				velocity += (acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
				transform.position += velocity * dt;
				if (!freezeRotation)
				{
					angularVelocity += angularAcceleration * dt;
					float speed = angularVelocity.magnitude;
					if (speed > 0f)
						transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity / speed) * transform.rotation;
				}
			}
			acceleration = Vector3.zero;
			angularAcceleration = Vector3.zero;
		}
	}
}
