// Stand-in for UnityEngine.SendMessageOptions (Unity engine): whether a message with no receiver is an error.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
