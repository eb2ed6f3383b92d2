// Stand-in for UnityEngine.AudioBehaviour (Unity engine): base of AudioSource.
namespace UnityEngine
{
	public class AudioBehaviour : Behaviour
	{
	}
}
