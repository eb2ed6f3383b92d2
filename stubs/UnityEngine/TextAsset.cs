// Stand-in for UnityEngine.TextAsset (Unity engine): a text file shipped with the game (the example makes it from a file).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string m_text;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_text = text ?? ""; }

		public string text { get { return m_text; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_text); } }
	}
}
