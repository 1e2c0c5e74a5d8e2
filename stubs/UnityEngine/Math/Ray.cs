// Stand-in for UnityEngine.Ray (Unity engine): a half-line for raycasts.
namespace UnityEngine
{
	/// <summary>
	/// A ray from origin along a unit direction.
	/// </summary>
	public struct Ray
	{
		private Vector3 m_Direction;

		/// <summary>The ray's starting point.</summary>
		public Vector3 origin;

		/// <summary>Makes a ray; the direction is normalised.</summary>
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_Direction = direction.normalized;
		}

		/// <summary>The ray's direction, always of length 1 (or zero).</summary>
		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		/// <summary>The point distance units along the ray.</summary>
		public Vector3 GetPoint(float distance)
		{
			return origin + m_Direction * distance;
		}
	}
}
