// Stand-in for UnityEngine.BoxCollider2D (Unity engine): a 2D box; the game only finds it and moves its transform.
namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
	}
}
