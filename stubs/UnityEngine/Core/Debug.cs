// Stand-in for UnityEngine.Debug (Unity engine): the log, written to the console with its level.
using System;

namespace UnityEngine
{
	/// <summary>The engine's log.</summary>
	public static class Debug
	{
		public static void Log(object message) { Host.Write("Log", message); }

		/// <summary>
		/// The context object is ignored here; Unity's console uses it to select that object when
		/// the entry is clicked.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }

		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

		public static void LogWarning(object message) { Host.Write("Warning", message); }

		public static void LogWarning(object message, Object context) { LogWarning(message); }

		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }

		public static void LogError(object message) { Host.Write("Error", message); }

		public static void LogError(object message, Object context) { LogError(message); }

		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

		public static void LogException(Exception e) { Host.Write("Exception", e); }

		/// <summary>Drawing is the renderer's: nothing to do here.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
	}
}
