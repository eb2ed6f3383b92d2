// Stand-in for UnityEngine.Debug (Unity engine): log lines to the console, the last ones kept for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		internal static readonly List<string> s_lines = new List<string>();
		private const int KeptLines = 2000;

		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to select that object when the console
		/// entry is clicked.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }

		// Drawing gizmos: nothing is drawn.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		private static void Write(string level, object message)
		{
			string line = level + (message == null ? "Null" : message.ToString());
			Console.WriteLine(line);
			if (s_lines.Count >= KeptLines)
			{
				s_lines.RemoveRange(0, KeptLines / 2);
			}
			s_lines.Add(line);
		}
	}
}
