// Stand-in for UnityEngine.Playables (Unity engine): the namespace is imported by the game and nothing from it is used; its director component is declared.
namespace UnityEngine.Playables
{
	public class PlayableDirector : Behaviour
	{
	}
}
