// Stand-in for UnityEngine.Rigidbody (Unity engine): velocity, forces and gravity integrated simply each physics step; a falling body rests on solid colliders' tops.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		Vector3 m_kVelocity = Vector3.zero;
		Vector3 m_kAngularVelocity = Vector3.zero;	// radians per second
		Vector3 m_kForce = Vector3.zero;			// accumulated until the next step, as acceleration
		Vector3 m_kTorque = Vector3.zero;
		bool m_bIsKinematic;
		bool m_bUseGravity = true;
		float m_fMass = 1f;
		bool m_bHasMovePosition;
		Vector3 m_kMovePosition;
		bool m_bHasMoveRotation;
		Quaternion m_kMoveRotation;

		public Vector3 velocity { get { return m_kVelocity; } set { m_kVelocity = value; } }
		public bool isKinematic { get { return m_bIsKinematic; } set { m_bIsKinematic = value; } }
		public bool useGravity { get { return m_bUseGravity; } set { m_bUseGravity = value; } }
		public float mass { get { return m_fMass; } set { m_fMass = value; } }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (m_bIsKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force: m_kForce += force / m_fMass; break;
				case ForceMode.Acceleration: m_kForce += force; break;
				case ForceMode.Impulse: m_kVelocity += force / m_fMass; break;
				case ForceMode.VelocityChange: m_kVelocity += force; break;
			}
		}

		// Torque as for AddForce, with the mass standing for the inertia.
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (m_bIsKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force: m_kTorque += torque / m_fMass; break;
				case ForceMode.Acceleration: m_kTorque += torque; break;
				case ForceMode.Impulse: m_kAngularVelocity += torque / m_fMass; break;
				case ForceMode.VelocityChange: m_kAngularVelocity += torque; break;
			}
		}

		// Taken at the next physics step.
		public void MovePosition(Vector3 position)
		{
			m_bHasMovePosition = true;
			m_kMovePosition = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			m_bHasMoveRotation = true;
			m_kMoveRotation = rot;
		}

		// One physics step: pending moves, then (non-kinematic) forces, gravity, velocity and spin; a fall stops on a solid top.
		internal void Step(float dt)
		{
			Transform t = transform;
			if (m_bHasMovePosition)
			{
				t.position = m_kMovePosition;
				m_bHasMovePosition = false;
			}
			if (m_bHasMoveRotation)
			{
				t.rotation = m_kMoveRotation;
				m_bHasMoveRotation = false;
			}
			if (m_bIsKinematic)
			{
				m_kForce = m_kTorque = Vector3.zero;
				return;
			}
			m_kVelocity += (m_kForce + (m_bUseGravity ? Physics.gravity : Vector3.zero)) * dt;
			m_kAngularVelocity += m_kTorque * dt;
			m_kForce = m_kTorque = Vector3.zero;
			Vector3 move = m_kVelocity * dt;
			if (move.y < 0f)
			{
				Collider own = SolidCollider();
				if (own != null)
				{
					Bounds b = own.bounds;
					float top;
					Vector3 foot = new Vector3(b.center.x + move.x, b.min.y, b.center.z + move.z);
					if (Physics.FindGround(own, foot, b.min.y + 0.001f, b.min.y + move.y, out top))
					{
						move.y = top - b.min.y;
						m_kVelocity.y = 0f;
					}
				}
			}
			t.position += move;
			float w = m_kAngularVelocity.magnitude;
			if (w > 0f)
				t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_kAngularVelocity) * t.rotation;
		}

		// A live non-trigger collider of this body (on its object or a child without a Rigidbody of its own).
		Collider SolidCollider()
		{
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (!c.isTrigger && c.IsLive && c.attachedRigidbody == this)
					return c;
			}
			return null;
		}
	}
}
