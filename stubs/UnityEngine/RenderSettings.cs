// Stand-in for UnityEngine.RenderSettings (Unity engine): the scene's fog colour and skybox material, kept as plain state.
namespace UnityEngine
{
	public static class RenderSettings
	{
		private static Color s_kFogColor;
		private static Material s_pSkybox;

		static RenderSettings()
		{
			Reset();
		}

		public static Color fogColor
		{
			get { return s_kFogColor; }
			set { s_kFogColor = value; }
		}

		// A blank skybox material with Unity's default "_Tint" until the scene sets one.
		public static Material skybox
		{
			get { return s_pSkybox; }
			set { s_pSkybox = value; }
		}

		internal static void Reset()
		{
			s_kFogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			s_pSkybox = new Material();
			s_pSkybox.SetColor("_Tint", new Color(0.5f, 0.5f, 0.5f, 0.5f));
		}
	}
}
