// Stand-in for UnityEngine.Collider2D (Unity engine): a 2D collision shape; the game only finds it by type.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
	}
}
