// Stand-in for UnityEngine.BoxCollider (Unity engine): a box (center, size) in the object's local space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		Vector3 m_kCenter = Vector3.zero;
		Vector3 m_kSize = Vector3.one;

		public Vector3 center { get { return m_kCenter; } set { m_kCenter = value; } }
		public Vector3 size { get { return m_kSize; } set { m_kSize = value; } }

		internal override Bounds WorldBounds()
		{
			return BoxBounds(m_kCenter, m_kSize);
		}
	}
}
