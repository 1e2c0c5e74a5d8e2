// Stand-in for UnityEngine.Physics (Unity engine): the fixed step (rigidbodies moved, pushed out of solid colliders,
// collision and trigger messages) and raycasts / shape casts against the colliders' world-space boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Plain physics on axis-aligned boxes. Simulate runs after each fixed step's FixedUpdate messages.
	/// </summary>
	public static class Physics
	{
		/// <summary>Every layer but "Ignore Raycast" (2), the casts' default mask.</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>How far apart two solid boxes may be and still count as touching.</summary>
		const float Skin = 0.01f;

		static readonly HashSet<long> ignored = new HashSet<long>();
		static readonly HashSet<int> ignoredLayers = new HashSet<int>();
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		/// <summary>A touching pair of one step: the middle of the boxes' overlap, and the normal as seen from a (pointing from b towards a).</summary>
		sealed class Contact
		{
			public Collider a, b;
			public bool trigger;
			public Vector3 point, normal;
		}

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		/// <summary>Makes the two colliders pass through each other (or collide again).</summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) ignored.Add(Key(collider1, collider2));
			else ignored.Remove(Key(collider1, collider2));
		}

		/// <summary>Makes the colliders of the two layers pass through each other (or collide again): the layer collision matrix.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) ignoredLayers.Add(LayerKey(layer1, layer2));
			else ignoredLayers.Remove(LayerKey(layer1, layer2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, Vector3.zero, maxDistance, layerMask, out RaycastHit hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, Vector3.zero, maxDistance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, layerMask, out hitInfo);
		}

		/// <summary>Sweeps a sphere along the ray (as the box around it).</summary>
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, new Vector3(radius, radius, radius), maxDistance, layerMask, out hitInfo);
		}

		/// <summary>Sweeps the capsule between point1 and point2 along the direction (as the box around it).</summary>
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = point2 - point1;
			Vector3 half = new Vector3(Mathf.Abs(d.x), Mathf.Abs(d.y), Mathf.Abs(d.z)) * 0.5f + new Vector3(radius, radius, radius);
			return Cast((point1 + point2) * 0.5f, direction, half, maxDistance, layerMask, out hitInfo);
		}

		/// <summary>
		/// Sweeps a box of the given half size from origin along direction and reports the nearest collider it meets
		/// within maxDistance on the mask's layers (triggers included). Colliders it starts inside are not hit, as in Unity.
		/// </summary>
		static bool Cast(Vector3 origin, Vector3 direction, Vector3 sweep, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float length = direction.magnitude;
			if (length < 1e-6f) return false;
			Vector3 d = direction / length;
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				c.WorldBox(out Vector3 centre, out Vector3 half);
				half += sweep;
				if (!Slab(origin - centre, d, half, out float t, out int axis) || t > best) continue;
				Vector3 normal = Axis(axis) * (Get(d, axis) > 0f ? -1f : 1f);
				found = true;
				best = t;
				hitInfo = new RaycastHit { collider = c, distance = t, normal = normal, point = origin + d * t - normal * Get(sweep, axis) };
			}
			return found;
		}

		/// <summary>Where a ray from o (relative to a box's centre) along unit d enters the box of half size h; false if it misses or starts inside.</summary>
		static bool Slab(Vector3 o, Vector3 d, Vector3 h, out float tNear, out int axis)
		{
			tNear = float.NegativeInfinity;
			axis = 0;
			float tFar = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = Get(o, i), di = Get(d, i), hi = Get(h, i);
				if (Mathf.Abs(di) < 1e-9f)
				{
					if (Mathf.Abs(oi) > hi) return false;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tNear) { tNear = t1; axis = i; }
				if (t2 < tFar) tFar = t2;
			}
			return tNear <= tFar && tNear >= 0f;
		}

		/// <summary>
		/// One fixed step: springs pull, rigidbodies and fixed joints move, solid boxes are pushed apart, then the collision and trigger
		/// messages for the pairs that began, went on or ended touching are sent.
		/// </summary>
		internal static void Simulate(float dt)
		{
			foreach (SpringJoint spring in Object.FindObjectsOfType<SpringJoint>()) spring.Pull();
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Integrate(dt);
			foreach (FixedJoint joint in Object.FindObjectsOfType<FixedJoint>()) joint.Hold();

			List<Collider> all = Live();
			int n = all.Count;
			var bodies = new Rigidbody[n];
			var centres = new Vector3[n];
			var halves = new Vector3[n];
			for (int i = 0; i < n; i++)
			{
				bodies[i] = all[i].attachedRigidbody;
				all[i].WorldBox(out centres[i], out halves[i]);
			}

			var now = new Dictionary<long, Contact>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || ra == rb || ignored.Contains(Key(a, b)) || ignoredLayers.Contains(LayerKey(a.gameObject.layer, b.gameObject.layer))) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					bool dynamicA = ra != null && !ra.isKinematic, dynamicB = rb != null && !rb.isKinematic;
					if (!trigger && !dynamicA && !dynamicB) continue;

					Vector3 gap = centres[i] - centres[j];
					Vector3 overlap = halves[i] + halves[j] - new Vector3(Mathf.Abs(gap.x), Mathf.Abs(gap.y), Mathf.Abs(gap.z));
					int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
					float depth = Get(overlap, axis);
					if (trigger)
					{
						if (depth > 0f) now[Key(a, b)] = new Contact { a = a, b = b, trigger = true };
						continue;
					}
					if (depth < -Skin) continue;

					float side = Get(gap, axis) >= 0f ? 1f : -1f;
					Vector3 normal = Axis(axis) * side;
					Vector3 point = Vector3.zero;
					for (int k = 0; k < 3; k++)
					{
						float lo = Mathf.Max(Get(centres[i], k) - Get(halves[i], k), Get(centres[j], k) - Get(halves[j], k));
						float hi = Mathf.Min(Get(centres[i], k) + Get(halves[i], k), Get(centres[j], k) + Get(halves[j], k));
						point += Axis(k) * ((lo + hi) * 0.5f);
					}
					now[Key(a, b)] = new Contact { a = a, b = b, point = point, normal = normal };

					if (depth <= 0f) continue;
					float share = dynamicA && dynamicB ? 0.5f : 1f;
					if (dynamicA) Push(ra, normal * (depth * share), all, bodies, centres, halves);
					if (dynamicB) Push(rb, normal * (-depth * share), all, bodies, centres, halves);
				}

			Dictionary<long, Contact> before = contacts;
			contacts = now;
			foreach (var pair in now.ToList())
				Send(pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
			foreach (var pair in before.ToList())
				if (!now.ContainsKey(pair.Key) && pair.Value.a.TakesPart && pair.Value.b.TakesPart) Send(pair.Value, "Exit");
		}

		/// <summary>Moves a body out along the push, stops its velocity into the surface and refreshes its colliders' boxes.</summary>
		static void Push(Rigidbody body, Vector3 push, List<Collider> all, Rigidbody[] bodies, Vector3[] centres, Vector3[] halves)
		{
			body.transform.position += push;
			Vector3 outward = push.normalized;
			float into = Vector3.Dot(body.velocity, outward);
			if (into < 0f) body.velocity -= outward * into;
			for (int k = 0; k < all.Count; k++)
				if (bodies[k] == body) all[k].WorldBox(out centres[k], out halves[k]);
		}

		/// <summary>Sends OnTrigger{phase} or OnCollision{phase} to both colliders' objects and their rigidbodies' objects.</summary>
		static void Send(Contact c, string phase)
		{
			if (c.trigger)
			{
				SendTo(c.a, "OnTrigger" + phase, c.b);
				SendTo(c.b, "OnTrigger" + phase, c.a);
				return;
			}
			bool exit = phase == "Exit";
			var forA = new Collision { collider = c.b, contacts = exit ? new ContactPoint[0] : new[] { new ContactPoint { point = c.point, normal = c.normal } } };
			var forB = new Collision { collider = c.a, contacts = exit ? new ContactPoint[0] : new[] { new ContactPoint { point = c.point, normal = -c.normal } } };
			SendTo(c.a, "OnCollision" + phase, forA);
			SendTo(c.b, "OnCollision" + phase, forB);
		}

		static void SendTo(Collider self, string message, object arg)
		{
			if (self == null) return;
			GameObject own = self.gameObject;
			Rigidbody body = self.attachedRigidbody;
			own.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != own && body.gameObject != null)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The colliders taking part now: enabled, on active objects.</summary>
		static List<Collider> Live()
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.TakesPart).ToList();
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		static int LayerKey(int layer1, int layer2) { return Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2); }

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		static Vector3 Axis(int axis) { return axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward; }
	}
}
