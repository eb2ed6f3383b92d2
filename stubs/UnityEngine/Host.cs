// Not Unity: the host's handle on the engine stand-in, used by the example and the tests only — scenes, the frame loop, input, reset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 30f;

		public static IReadOnlyList<string> LogLines { get { return Debug.s_lines; } }
		public static IReadOnlyList<string> OpenedUrls { get { return Application.s_openedUrls; } }
		public static bool Quitted { get { return Application.s_quitted; } }

		public static void RegisterScene(string name, Action build) { Scenes.Builders[name] = build; }

		// Loads at once (destroying the objects not kept by DontDestroyOnLoad) and runs Awake/OnEnable; Start comes with the first frame.
		public static void LoadScene(string name)
		{
			Scenes.Load(name);
		}

		// The application goes to the background (true) or comes back (false): OnApplicationPause(paused) to every active object.
		public static void Pause(bool paused) { Messaging.SendToAll("OnApplicationPause", paused, true); }

		// A prefab asset: a GameObject outside the scene (never active, never found, kept by scene loads) to Instantiate.
		// Parent its children to it before adding their components.
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		public static void Step(float dt = FrameTime) { World.Step(dt); }

		public static void RunFrames(int n, float dt = FrameTime)
		{
			for (int i = 0; i < n; i++)
			{
				World.Step(dt);
			}
		}

		// Frames of FrameTime until the given seconds (unscaled) have passed.
		public static void Run(float seconds) { RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

		public static void SetScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void SetMousePosition(Vector2 screenPoint) { Input.s_wantMouse = screenPoint; }

		// Takes effect with the next frame; mouse button 0 is also touch 0.
		public static void PressMouse(Vector2 screenPoint)
		{
			Input.s_wantMouse = screenPoint;
			Input.s_wantButtons[0] = true;
		}

		public static void ReleaseMouse(Vector2 screenPoint)
		{
			Input.s_wantMouse = screenPoint;
			Input.s_wantButtons[0] = false;
		}

		// Press in one frame, release in the next; runs both frames.
		public static void Tap(Vector2 screenPoint)
		{
			PressMouse(screenPoint);
			Step();
			ReleaseMouse(screenPoint);
			Step();
		}

		// Taps the screen point where Camera.main sees the object.
		public static void TapObject(GameObject go)
		{
			// Needs a Camera.main; taps the object's pivot, which may lie off its visible part.
			Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
			Tap(new Vector2(p.x, p.y));
		}

		public static void PressKey(KeyCode key) { Input.s_wantKeys.Add(key); }
		public static void ReleaseKey(KeyCode key) { Input.s_wantKeys.Remove(key); }

		// Destroys every object (DontDestroyOnLoad ones and prefabs too) and clears time, input, the loaded scene, coroutines,
		// the log, opened URLs, Quitted, and PlayerPrefs not saved (read again from the file). Registered scene builders stay.
		public static void Reset()
		{
			World.Reset();
			Scenes.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			Resources.Reset();
			Screen.width = 1280;
			Screen.height = 720;
			Screen.sleepTimeout = 0;
			Application.targetFrameRate = -1;
			try
			{
				// A throwing hook stops the hooks after it; the rest of the reset still runs.
				FrameHooks.Reset?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			Debug.s_lines.Clear();
			Application.s_openedUrls.Clear();
			Application.s_quitted = false;
		}
	}
}
