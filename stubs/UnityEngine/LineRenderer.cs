// Stand-in for UnityEngine.LineRenderer (Unity engine): keeps its points; draws nothing.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		private Vector3[] m_aPositions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= m_aPositions.Length)
			{
				System.Array.Resize(ref m_aPositions, index + 1);
			}
			m_aPositions[index] = position;
		}
	}
}
