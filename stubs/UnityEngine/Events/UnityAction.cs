// Stand-in for UnityEngine.Events (Unity engine): the namespace is imported by the game; only its callback type is declared.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
