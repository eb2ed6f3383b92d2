// Stand-in for UnityEngine.CapsuleCollider (Unity engine): a capsule (center, radius, height, axis) in the object's local space.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		Vector3 m_kCenter = Vector3.zero;
		float m_fRadius = 0.5f;
		float m_fHeight = 2f;
		int m_iDirection = 1;

		public Vector3 center { get { return m_kCenter; } set { m_kCenter = value; } }
		public float radius { get { return m_fRadius; } set { m_fRadius = value; } }
		public float height { get { return m_fHeight; } set { m_fHeight = value; } }
		public int direction { get { return m_iDirection; } set { m_iDirection = value; } }

		internal override Bounds WorldBounds()
		{
			return CapsuleBounds(m_kCenter, m_fRadius, m_fHeight, m_iDirection);
		}
	}
}
