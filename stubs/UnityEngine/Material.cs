// Stand-in for UnityEngine.Material (Unity engine): keeps its named colours and texture offset; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, Color> m_dColors = new Dictionary<string, Color>();
		private Vector2 m_kMainTextureOffset;

		// Stand-in extra (not Unity, which asks for a shader): a blank material, white.
		public Material()
		{
			m_dColors["_Color"] = new Color(1f, 1f, 1f, 1f);
		}

		public Material(Material source)
		{
			m_dColors = new Dictionary<string, Color>(source.m_dColors);
			m_kMainTextureOffset = source.m_kMainTextureOffset;
			name = source.name;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return m_kMainTextureOffset; }
			set { m_kMainTextureOffset = value; }
		}

		// A colour never set reads as black, transparent.
		public Color GetColor(string name)
		{
			Color color;
			return m_dColors.TryGetValue(name, out color) ? color : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string name, Color color)
		{
			m_dColors[name] = color;
		}
	}
}
