// Stand-in for UnityEngine.GeometryUtility (Unity engine): camera frustum planes and the box-against-planes test.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			return camera.FrustumPlanes();
		}

		// False when the box lies wholly behind any plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 lo = bounds.min, hi = bounds.max;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				Vector3 v = new Vector3(n.x >= 0f ? hi.x : lo.x, n.y >= 0f ? hi.y : lo.y, n.z >= 0f ? hi.z : lo.z);
				if (p.GetDistanceToPoint(v) < 0f)
					return false;
			}
			return true;
		}
	}
}
