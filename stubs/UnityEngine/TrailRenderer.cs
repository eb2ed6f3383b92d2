// Stand-in for UnityEngine.TrailRenderer (Unity engine): keeps its trail time; draws nothing.
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		private float m_fTime = 5f;

		public float time
		{
			get { return m_fTime; }
			set { m_fTime = value; }
		}
	}
}
