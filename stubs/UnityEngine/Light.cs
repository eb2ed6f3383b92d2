// Stand-in for UnityEngine.Light (Unity engine): keeps its intensity; lights nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		private float m_fIntensity = 1f;

		public float intensity
		{
			get { return m_fIntensity; }
			set { m_fIntensity = value; }
		}
	}
}
