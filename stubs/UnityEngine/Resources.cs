// Stand-in for UnityEngine.Resources (Unity engine): the game ships no art, so Load gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// A prefab asset (a GameObject outside the scene) for GameObject, component types and Object; else a new blank object.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (s_loaded.TryGetValue((path, systemTypeInstance), out o) && o != null)
			{
				return o;
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
			{
				o = new GameObject(name, true);
			}
			else if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				o = new GameObject(name, true).AddComponent(systemTypeInstance);
			}
			else
			{
				o = (Object)Activator.CreateInstance(systemTypeInstance, true);
				o.name = name;
			}
			s_loaded[(path, systemTypeInstance)] = o;
			return o;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_done = true, m_progress = 1f }; }

		internal static void Reset() { s_loaded.Clear(); }
	}
}
