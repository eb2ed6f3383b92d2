// Stand-in for UnityEngine.TrackedReference (Unity engine): base of AnimationState.
namespace UnityEngine
{
	public class TrackedReference
	{
	}
}
