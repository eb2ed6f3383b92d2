// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers, with a fixed table of layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers plus the project's named layers that the game's code asks for.
		static readonly string[] s_Names = new string[32]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"PLAYER", "NPC", "", "", "", "", "", "",
			"", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", ""
		};

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return System.Array.IndexOf(s_Names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < 32 ? s_Names[layer] : "";
		}
	}
}
