// Stand-in for UnityEngine.Sprite (Unity engine): an image's local bounds; no pixels.
namespace UnityEngine
{
	public class Sprite : Object
	{
		private Bounds m_kBounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

		// Settable here (stand-in extra): the scene may give a sprite's size; a blank sprite is one unit square.
		public Bounds bounds
		{
			get { return m_kBounds; }
			set { m_kBounds = value; }
		}
	}
}
