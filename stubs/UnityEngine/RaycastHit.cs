// Stand-in for UnityEngine.RaycastHit (Unity engine): what a Physics raycast hit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}
}
