// Stand-in for UnityEngine.MeshCollider (Unity engine): no mesh data; its shape is the mesh's bounds, a unit cube scaled by the transform.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
	}
}
