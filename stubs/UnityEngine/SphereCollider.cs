// Stand-in for UnityEngine.SphereCollider (Unity engine): a sphere (center, radius) in the object's local space.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		Vector3 m_kCenter = Vector3.zero;
		float m_fRadius = 0.5f;

		public Vector3 center { get { return m_kCenter; } set { m_kCenter = value; } }
		public float radius { get { return m_fRadius; } set { m_fRadius = value; } }

		internal override Bounds WorldBounds()
		{
			return CapsuleBounds(m_kCenter, m_fRadius, 0f, 1);
		}
	}
}
