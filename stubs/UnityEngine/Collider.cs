// Stand-in for UnityEngine.Collider (Unity engine): a collision shape whose world bounds come from its transform.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_bEnabled = true;
		bool m_bIsTrigger;

		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		public bool isTrigger
		{
			get { return m_bIsTrigger; }
			set { m_bIsTrigger = value; }
		}

		// World axis-aligned bounds of the shape.
		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		// The Rigidbody this collider moves with: on its object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		// Shape in local space: a unit cube unless the subclass says otherwise.
		internal virtual Bounds WorldBounds()
		{
			return BoxBounds(Vector3.zero, Vector3.one);
		}

		// World bounds of a local box: the AABB of its eight corners through the transform.
		internal Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 e = size * 0.5f;
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
				lo = new Vector3(System.Math.Min(lo.x, c.x), System.Math.Min(lo.y, c.y), System.Math.Min(lo.z, c.z));
				hi = new Vector3(System.Math.Max(hi.x, c.x), System.Math.Max(hi.y, c.y), System.Math.Max(hi.z, c.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		// World bounds of a local capsule (a sphere when height <= 2 * radius) along the local axis dir (0 x, 1 y, 2 z).
		internal Bounds CapsuleBounds(Vector3 center, float radius, float height, int dir)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			float r = radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
			float half = System.Math.Max(0f, height * 0.5f - radius);
			Vector3 axis = dir == 0 ? Vector3.right : (dir == 1 ? Vector3.up : Vector3.forward);
			Vector3 a = t.TransformPoint(center + axis * half), b = t.TransformPoint(center - axis * half);
			Vector3 lo = new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Min(a.z, b.z)) - Vector3.one * r;
			Vector3 hi = new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), System.Math.Max(a.z, b.z)) + Vector3.one * r;
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		// Enabled, on an active object and not destroyed: takes part in queries and contacts.
		internal bool IsLive
		{
			get { return this != null && m_bEnabled && gameObject.activeInHierarchy; }
		}
	}
}
