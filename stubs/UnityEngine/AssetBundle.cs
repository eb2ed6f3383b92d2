// Stand-in for UnityEngine.AssetBundle (Unity engine): a downloaded bundle of scenes. Its file is UTF-8 text: a first line
// "AssetBundle", then one scene path (or name) per line; blank lines are skipped. The scenes themselves are built by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private const string kHeader = "AssetBundle";
		private string[] m_aScenePaths;

		private AssetBundle(string[] scenePaths)
		{
			m_aScenePaths = scenePaths;
		}

		// A scene bundle has no main asset, as in Unity.
		public Object mainAsset
		{
			get { return null; }
		}

		public string[] GetAllScenePaths()
		{
			return (string[])m_aScenePaths.Clone();
		}

		// The bundle object is destroyed (it then compares equal to null); the scenes stay registered with the host.
		public void Unload(bool unloadAllLoadedObjects)
		{
			DestroyImmediate(this);
		}

		// The bundle held in data, or null when data is not in the bundle format above.
		internal static AssetBundle FromBytes(byte[] data, string name)
		{
			string[] scenes = ScenePaths(data);
			if (scenes == null)
			{
				return null;
			}
			AssetBundle bundle = new AssetBundle(scenes);
			bundle.name = name;
			return bundle;
		}

		// The scene paths a bundle file lists, or null when data is not a bundle file.
		internal static string[] ScenePaths(byte[] data)
		{
			string[] lines = System.Text.Encoding.UTF8.GetString(data).Split('\n');
			if (lines[0].Trim() != kHeader)
			{
				return null;
			}
			List<string> scenes = new List<string>();
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length > 0)
				{
					scenes.Add(lines[i].Trim());
				}
			}
			return scenes.ToArray();
		}
	}
}
