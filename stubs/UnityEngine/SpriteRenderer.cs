// Stand-in for UnityEngine.SpriteRenderer (Unity engine): keeps its sprite and colour; draws nothing.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		private Sprite m_pSprite;
		private Color m_kColor = new Color(1f, 1f, 1f, 1f);

		public Sprite sprite
		{
			get { return m_pSprite; }
			set { m_pSprite = value; }
		}

		public Color color
		{
			get { return m_kColor; }
			set { m_kColor = value; }
		}

		internal override Vector3 LocalSize
		{
			get { return m_pSprite != null ? m_pSprite.bounds.size : Vector3.zero; }
		}
	}
}
