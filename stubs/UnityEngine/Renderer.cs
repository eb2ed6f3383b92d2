// Stand-in for UnityEngine.Renderer (Unity engine): draws nothing; keeps enabled, its material and world bounds.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_bEnabled = true;
		private Material m_pMaterial;
		private bool m_bOwnMaterial;	// m_pMaterial is this renderer's own copy (made by the first use of material)

		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		// A renderer the scene gave no material has a blank one (missing art).
		public Material sharedMaterial
		{
			get
			{
				if (m_pMaterial == null)
				{
					m_pMaterial = new Material();
				}
				return m_pMaterial;
			}
			set
			{
				m_pMaterial = value;
				m_bOwnMaterial = false;
			}
		}

		// This renderer's own copy of its shared material, made on first use, as in Unity.
		public Material material
		{
			get
			{
				if (!m_bOwnMaterial)
				{
					m_pMaterial = new Material(sharedMaterial);
					m_bOwnMaterial = true;
				}
				return m_pMaterial;
			}
			set
			{
				m_pMaterial = value;
				m_bOwnMaterial = true;
			}
		}

		// World bounds: the local size (a unit cube; a sprite's bounds for sprites) scaled by the transform, at its position.
		public Bounds bounds
		{
			get
			{
				Vector3 size = LocalSize;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z));
			}
		}

		internal virtual Vector3 LocalSize
		{
			get { return Vector3.one; }
		}
	}
}
