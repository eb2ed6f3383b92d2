// Stand-in for UnityEngine.CollisionFlags (Unity engine): which sides a CharacterController.Move touched.
namespace UnityEngine
{
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}
}
