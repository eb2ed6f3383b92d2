// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by builders the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly string m_name;

		internal Scene(string name) { m_name = name; }

		public string name { get { return m_name; } }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Scenes.Load(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Scenes.LoadAsync(sceneName); }
		public static Scene GetActiveScene() { return new Scene(Scenes.Current); }
	}
}

namespace UnityEngine
{
	// Stand-in internals (not Unity): the registered scene builders and the loading of a scene.
	internal static class Scenes
	{
		internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
		internal static string Current = "";
		private static string s_pending;
		private static AsyncOperation s_pendingOperation;
		private static bool s_loading;

		private static bool Known(string name)
		{
			if (name != null && Builders.ContainsKey(name))
			{
				return true;
			}
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		// At the end of the current frame; at once outside a frame.
		internal static void Load(string name)
		{
			if (!Known(name))
			{
				return;
			}
			if (World.InFrame || s_loading)
			{
				s_pending = name;
				s_pendingOperation = null;
			}
			else
			{
				LoadNow(name);
			}
		}

		// Over the next frames: progress rises by 0.3 at the end of each frame; the scene loads at the end of the third.
		internal static AsyncOperation LoadAsync(string name)
		{
			if (!Known(name))
			{
				return null;
			}
			// A later load replaces this pending one, whose operation then never finishes; Unity
			// instead runs queued loads in turn.
			s_pending = name;
			s_pendingOperation = new AsyncOperation();
			return s_pendingOperation;
		}

		internal static void EndOfFrame()
		{
			if (s_pending == null)
			{
				return;
			}
			AsyncOperation op = s_pendingOperation;
			if (op != null)
			{
				op.m_progress = Math.Min(0.9f, op.m_progress + 0.3f);
				if (op.m_progress < 0.9f)
				{
					return;
				}
			}
			string name = s_pending;
			s_pending = null;
			s_pendingOperation = null;
			LoadNow(name);
			if (op != null)
			{
				op.m_progress = 1f;
				op.m_done = true;
			}
		}

		// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then runs Awake/OnEnable (Start comes with the next frame).
		internal static void LoadNow(string name)
		{
			bool wasLoading = s_loading;
			s_loading = true;
			try
			{
				World.DestroyScene(false);
				Current = name;
				Time.s_levelLoadTime = Time.s_time;
				World.DeferDepth++;
				try
				{
					Builders[name]();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					World.DeferDepth--;
				}
				World.FlushAwake();
			}
			finally
			{
				s_loading = wasLoading;
			}
		}

		internal static void Reset()
		{
			Current = "";
			s_pending = null;
			s_pendingOperation = null;
			s_loading = false;
		}
	}
}
