// Stand-in for UnityEngine.CharacterController (Unity engine): an upright capsule moved by Move/SimpleMove; it walks freely and stands on the tops of solid colliders below it.
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		Vector3 m_kCenter = Vector3.zero;
		float m_fRadius = 0.5f;
		float m_fHeight = 2f;
		float m_fStepOffset = 0.3f;
		bool m_bIsGrounded;
		float m_fFallSpeed;		// SimpleMove's own gravity speed

		public Vector3 center { get { return m_kCenter; } set { m_kCenter = value; } }
		public float radius { get { return m_fRadius; } set { m_fRadius = value; } }
		public float height { get { return m_fHeight; } set { m_fHeight = value; } }
		public float stepOffset { get { return m_fStepOffset; } set { m_fStepOffset = value; } }
		public bool isGrounded { get { return m_bIsGrounded; } }

		internal override Bounds WorldBounds()
		{
			return CapsuleBounds(m_kCenter, m_fRadius, m_fHeight, 1);
		}

		// Moves by motion: sideways freely, up freely, down until the bottom lands on a solid collider's top (climbing up to stepOffset).
		public CollisionFlags Move(Vector3 motion)
		{
			if (!IsLive)
				return CollisionFlags.None;
			Transform t = transform;
			Bounds b = WorldBounds();
			Vector3 pos = t.position + new Vector3(motion.x, 0f, motion.z);
			CollisionFlags flags = CollisionFlags.None;
			m_bIsGrounded = false;
			if (motion.y < 0f)
			{
				float bottom = b.min.y;
				float top;
				Vector3 foot = new Vector3(b.center.x + motion.x, bottom, b.center.z + motion.z);
				if (Physics.FindGround(this, foot, bottom + m_fStepOffset, bottom + motion.y, out top))
				{
					pos.y += top - bottom;
					m_bIsGrounded = true;
					flags = CollisionFlags.Below;
				}
				else
				{
					pos.y += motion.y;
				}
			}
			else
			{
				pos.y += motion.y;
			}
			t.position = pos;
			return flags;
		}

		// Moves at speed (units per second, its y ignored) with gravity of its own; answers isGrounded.
		public bool SimpleMove(Vector3 speed)
		{
			if (!IsLive)
				return false;
			m_fFallSpeed = m_bIsGrounded ? 0f : m_fFallSpeed + Physics.gravity.y * Time.deltaTime;
			float dt = Time.deltaTime;
			Move(new Vector3(speed.x * dt, System.Math.Min(m_fFallSpeed * dt, -0.001f), speed.z * dt));
			return m_bIsGrounded;
		}
	}
}
