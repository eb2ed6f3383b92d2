// Stand-in for UnityEngine.Camera (Unity engine): renders nothing; a plain perspective projection from its transform onto Screen.width x Screen.height.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_fFieldOfView = 60f;		// vertical, degrees
		float m_fNearClipPlane = 0.3f;
		float m_fFarClipPlane = 1000f;

		public float fieldOfView { get { return m_fFieldOfView; } set { m_fFieldOfView = value; } }
		public float nearClipPlane { get { return m_fNearClipPlane; } set { m_fNearClipPlane = value; } }
		public float farClipPlane { get { return m_fFarClipPlane; } set { m_fFarClipPlane = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
				{
					if (c.gameObject.CompareTag("MainCamera"))
						return c;
				}
				return null;
			}
		}

		// Enabled cameras on active objects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (c != null && c.enabled && c.gameObject.activeInHierarchy)
						list.Add(c);
				}
				return list.ToArray();
			}
		}

		// Camera-space direction (z = 1) through a screen point.
		Vector3 ScreenDirection(Vector3 position)
		{
			float tan = (float)System.Math.Tan(m_fFieldOfView * 0.5f * Mathf.Deg2Rad);
			float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
			return new Vector3(nx * tan * aspect, ny * tan, 1f);
		}

		// A ray from the near plane through the screen point (z ignored).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 d = transform.rotation * ScreenDirection(position);
			return new Ray(transform.position + d * m_fNearClipPlane, d);
		}

		// The world point at depth position.z in front of the camera under the screen point.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * (ScreenDirection(position) * position.z);
		}

		// Screen pixel position of a world point; z is its depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = (float)System.Math.Tan(m_fFieldOfView * 0.5f * Mathf.Deg2Rad);
			if (local.z == 0f)
				return new Vector3(0f, 0f, 0f);
			float nx = local.x / (local.z * tan * aspect), ny = local.y / (local.z * tan);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}

		// The six frustum planes (left, right, bottom, top, near, far), normals pointing inside.
		internal Plane[] FrustumPlanes()
		{
			Vector3 p = transform.position, fwd = transform.rotation * Vector3.forward;
			Vector3 bl = transform.rotation * ScreenDirection(new Vector3(0f, 0f, 0f));
			Vector3 br = transform.rotation * ScreenDirection(new Vector3(Screen.width, 0f, 0f));
			Vector3 tl = transform.rotation * ScreenDirection(new Vector3(0f, Screen.height, 0f));
			Vector3 tr = transform.rotation * ScreenDirection(new Vector3(Screen.width, Screen.height, 0f));
			return new Plane[]
			{
				SidePlane(p, bl, tl, fwd), SidePlane(p, br, tr, fwd), SidePlane(p, bl, br, fwd), SidePlane(p, tl, tr, fwd),
				new Plane(fwd, p + fwd * m_fNearClipPlane), new Plane(-fwd, p + fwd * m_fFarClipPlane)
			};
		}

		static Plane SidePlane(Vector3 p, Vector3 d1, Vector3 d2, Vector3 fwd)
		{
			Vector3 n = Vector3.Cross(d1, d2);
			return new Plane(Vector3.Dot(n, fwd) < 0f ? -n : n, p);
		}
	}
}
