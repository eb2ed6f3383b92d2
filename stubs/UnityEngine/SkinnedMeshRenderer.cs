// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): a Renderer of a skinned mesh; draws nothing.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
	}
}
