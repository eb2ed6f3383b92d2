// Stand-in for UnityEngine.Collision (Unity engine): the other side of a contact, given to OnCollisionEnter.
namespace UnityEngine
{
	public class Collision
	{
		Collider m_pCollider;

		internal Collision(Collider other)
		{
			m_pCollider = other;
		}

		public Collider collider { get { return m_pCollider; } }
		public GameObject gameObject { get { return m_pCollider.gameObject; } }
		public Transform transform { get { return m_pCollider.transform; } }
	}
}
