// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode (Unity engine): input state that the host sets between frames;
// Down/Up last one frame; a press of the mouse button 0 is also a touch, as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Input
	{
		// set by the host
		internal static readonly bool[] s_wantButtons = new bool[3];
		internal static Vector2 s_wantMouse;
		internal static readonly HashSet<KeyCode> s_wantKeys = new HashSet<KeyCode>();

		// this frame's state
		private static readonly bool[] s_buttons = new bool[3], s_down = new bool[3], s_up = new bool[3];
		private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
		private static Vector3 s_mouse;
		private static Touch[] s_touches = new Touch[0];

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

		public static Touch GetTouch(int index) { return s_touches[index]; }

		public static bool GetMouseButton(int button) { return s_buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return s_down[button]; }
		public static bool GetMouseButtonUp(int button) { return s_up[button]; }

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		// Unity's key names: "a".."z", "0".."9", "space", "escape", "return", "tab", "backspace", "up", "down", "left", "right".
		private static KeyCode KeyFromName(string name)
		{
			if (name.Length == 1 && ((name[0] >= 'a' && name[0] <= 'z') || (name[0] >= '0' && name[0] <= '9')))
			{
				return (KeyCode)name[0];
			}
			switch (name)
			{
				case "space": return KeyCode.Space;
				case "escape": return KeyCode.Escape;
				case "return": return KeyCode.Return;
				case "tab": return KeyCode.Tab;
				case "backspace": return KeyCode.Backspace;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				// An unknown name gives KeyCode.None here, so the string overloads of GetKey,
				// GetKeyDown and GetKeyUp return false; Unity throws an ArgumentException for an
				// unknown key name.
				default: return KeyCode.None;
			}
		}

		// The input step of a frame: takes what the host set since the last frame.
		internal static void Apply()
		{
			Vector3 previous = s_mouse;
			bool wasPressed = s_buttons[0];
			s_mouse = new Vector3(s_wantMouse.x, s_wantMouse.y, 0f);
			for (int i = 0; i < 3; i++)
			{
				s_down[i] = s_wantButtons[i] && !s_buttons[i];
				s_up[i] = !s_wantButtons[i] && s_buttons[i];
				s_buttons[i] = s_wantButtons[i];
			}
			s_keysDown.Clear();
			s_keysUp.Clear();
			foreach (KeyCode k in s_wantKeys)
			{
				if (!s_keys.Contains(k))
				{
					s_keysDown.Add(k);
				}
			}
			foreach (KeyCode k in s_keys)
			{
				if (!s_wantKeys.Contains(k))
				{
					s_keysUp.Add(k);
				}
			}
			s_keys.Clear();
			s_keys.UnionWith(s_wantKeys);
			if (s_buttons[0] || wasPressed)
			{
				TouchPhase phase = s_down[0] ? TouchPhase.Began : s_up[0] ? TouchPhase.Ended : previous != s_mouse ? TouchPhase.Moved : TouchPhase.Stationary;
				s_touches = new[] { new Touch { fingerId = 0, position = new Vector2(s_mouse.x, s_mouse.y), phase = phase } };
			}
			else
			{
				s_touches = new Touch[0];
			}
		}

		internal static void Reset()
		{
			for (int i = 0; i < 3; i++)
			{
				s_wantButtons[i] = s_buttons[i] = s_down[i] = s_up[i] = false;
			}
			s_wantMouse = new Vector2(0f, 0f);
			s_mouse = Vector3.zero;
			s_wantKeys.Clear();
			s_keys.Clear();
			s_keysDown.Clear();
			s_keysUp.Clear();
			s_touches = new Touch[0];
		}
	}
}
