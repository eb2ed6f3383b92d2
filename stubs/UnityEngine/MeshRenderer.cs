// Stand-in for UnityEngine.MeshRenderer (Unity engine): a Renderer of the object's mesh; draws nothing.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
