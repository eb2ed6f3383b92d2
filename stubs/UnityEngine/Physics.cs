// Stand-in for UnityEngine.Physics (Unity engine): raycasts against collider bounds, and the physics step
// (rigidbody integration, trigger enter/stay/exit, collision enter) run by the frame loop after FixedUpdate.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		const int k_DefaultRaycastLayers = ~(1 << 2);	// all but "Ignore Raycast"

		static Vector3 s_kGravity = new Vector3(0f, -9.81f, 0f);

		// Pairs in contact at the last step (trigger pairs and collision pairs), keyed by the two colliders.
		static Dictionary<Pair, bool> s_Contacts = new Dictionary<Pair, bool>();

		public static Vector3 gravity
		{
			get { return s_kGravity; }
			set { s_kGravity = value; }
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			FrameHooks.Physics += Step;
			FrameHooks.Reset += delegate
			{
				s_Contacts.Clear();
				s_kGravity = new Vector3(0f, -9.81f, 0f);
			};
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = k_DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = k_DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// Every live collider in the mask whose bounds the ray enters within maxDistance (not those it starts inside), nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layermask = k_DefaultRaycastLayers)
		{
			Ray ray = new Ray(origin, direction);
			List<RaycastHit> hits = new List<RaycastHit>();
			if (ray.direction.sqrMagnitude == 0f)
				return hits.ToArray();
			foreach (Collider c in LiveColliders())
			{
				if ((layermask & (1 << c.gameObject.layer)) == 0)
					continue;
				float d;
				if (c.bounds.IntersectRay(ray, out d) && d > 0f && d <= maxDistance)
				{
					RaycastHit h = new RaycastHit();
					h.m_Collider = c;
					h.m_Distance = d;
					h.m_Point = ray.GetPoint(d);
					hits.Add(h);
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.IsLive)
					list.Add(c);
			}
			return list;
		}

		// The highest top, between toY and fromY, of a live solid collider under foot (x, z) that is not part of self's body.
		internal static bool FindGround(Collider self, Vector3 foot, float fromY, float toY, out float top)
		{
			bool found = false;
			top = toY;
			Rigidbody body = self.attachedRigidbody;
			foreach (Collider c in LiveColliders())
			{
				if (c.isTrigger || c.transform.IsChildOf(self.transform) || (body != null && c.attachedRigidbody == body))
					continue;
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				if (foot.x < lo.x || foot.x > hi.x || foot.z < lo.z || foot.z > hi.z || hi.y > fromY || hi.y < toY)
					continue;
				if (!found || hi.y > top)
					top = hi.y;
				found = true;
			}
			return found;
		}

		// Rigidbody or CharacterController that carries the collider, or null for a static one.
		static Component Body(Collider c)
		{
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null)
				return rb;
			return c as CharacterController;
		}

		static void Step(float dt)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				if (rb != null && rb.gameObject.activeInHierarchy)
					rb.Step(dt);
			}

			List<Collider> live = LiveColliders();
			Bounds[] bounds = new Bounds[live.Count];
			for (int i = 0; i < live.Count; i++)
				bounds[i] = live[i].bounds;

			Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
			List<KeyValuePair<Pair, string>> messages = new List<KeyValuePair<Pair, string>>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (a.gameObject == b.gameObject || !Touch(bounds[i], bounds[j]))
						continue;
					Component ba = Body(a), bb = Body(b);
					if ((ba == null && bb == null) || (ba != null && ba == bb))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !IsDynamic(ba) && !IsDynamic(bb))
						continue;
					Pair p = new Pair(a, b);
					now[p] = trigger;
					bool wasTrigger;
					if (s_Contacts.TryGetValue(p, out wasTrigger) && wasTrigger == trigger)
					{
						if (trigger)
							messages.Add(new KeyValuePair<Pair, string>(p, "OnTriggerStay"));
					}
					else
					{
						messages.Add(new KeyValuePair<Pair, string>(p, trigger ? "OnTriggerEnter" : "OnCollisionEnter"));
					}
				}
			}
			// Trigger pairs that separated while both colliders stay live get their exit; a disabled or destroyed one is dropped silently (as in Unity).
			foreach (KeyValuePair<Pair, bool> old in s_Contacts)
			{
				if (old.Value && !now.ContainsKey(old.Key) && old.Key.A.IsLive && old.Key.B.IsLive)
					messages.Add(new KeyValuePair<Pair, string>(old.Key, "OnTriggerExit"));
			}
			s_Contacts = now;

			foreach (KeyValuePair<Pair, string> m in messages)
			{
				Send(m.Key.A, m.Key.B, m.Value);
				Send(m.Key.B, m.Key.A, m.Value);
			}
		}

		// Overlapping or touching, with a little slack so that a body resting on a top stays in contact.
		static bool Touch(Bounds a, Bounds b)
		{
			a.extents += new Vector3(0.001f, 0.001f, 0.001f);
			return a.Intersects(b);
		}

		static bool IsDynamic(Component body)
		{
			Rigidbody rb = body as Rigidbody;
			return rb != null && !rb.isKinematic;
		}

		// The message goes to the collider's object and, when the collider is a child of its Rigidbody, to the Rigidbody's object too.
		static void Send(Collider to, Collider other, string message)
		{
			if (to == null || other == null)
				return;
			object arg = message.StartsWith("OnCollision") ? (object)new Collision(other) : other;
			GameObject go = to.gameObject;
			if (go.activeInHierarchy)
				go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
				rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// Two colliders, unordered, compared by reference.
		struct Pair : System.IEquatable<Pair>
		{
			public readonly Collider A;
			public readonly Collider B;

			public Pair(Collider a, Collider b)
			{
				A = a;
				B = b;
			}

			public bool Equals(Pair o)
			{
				return (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
			}

			public override bool Equals(object o)
			{
				return o is Pair && Equals((Pair)o);
			}

			public override int GetHashCode()
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(A) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(B);
			}
		}
	}
}
