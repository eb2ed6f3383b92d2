// Stand-in for UnityEngine.MeshFilter (Unity engine): the component holding an object's mesh; the game only finds and destroys it.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
	}
}
