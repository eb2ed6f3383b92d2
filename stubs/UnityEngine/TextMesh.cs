// Stand-in for UnityEngine.TextMesh (Unity engine): keeps its text; draws nothing.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		private string m_sText = string.Empty;

		public string text
		{
			get { return m_sText; }
			set { m_sText = value; }
		}
	}
}
