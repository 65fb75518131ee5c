/*
 * Wraps Unity's Debug logging with a colored rich-text tag per severity and drops every message
 * outside development builds. Each format overload builds its string with string.Format and passes
 * it to the plain overload of the same severity, so the build check lives in one place per
 * severity.
 */
using UnityEngine;

namespace CalraNex
{
	public class DevDebug
	{
		/// <summary>
		/// Log and LogInfo differ only in this prefix color; both go to Debug.Log.
		/// </summary>
		private const string _debugMessagePrefix = "<color=green>[DevDebug]</color> ";
		private const string _warningMessagePrefix = "<color=yellow>[DevDebug]</color> ";
		private const string _errorMessagePrefix = "<color=red>[DevDebug]</color> ";
		private const string _logMessagePrefix = "<color=blue>[DevDebug]</color> ";

		public static void Log(string message)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log(_debugMessagePrefix + message);
			}
		}

		/// <summary>
		/// Formatting runs before the build check, so a malformed format string throws
		/// FormatException even in release builds.
		/// </summary>
		public static void Log(string message, params object[] args)
		{
			Log(string.Format(message, args));
		}

		public static void LogInfo(string message)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log(_logMessagePrefix + message);
			}
		}

		public static void LogInfo(string message, params object[] args)
		{
			LogInfo(string.Format(message, args));
		}

		public static void LogWarning(string message)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning(_warningMessagePrefix + message);
			}
		}

		public static void LogWarning(string message, params object[] args)
		{
			LogWarning(string.Format(message, args));
		}

		public static void LogError(string message)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogError(_errorMessagePrefix + message);
			}
		}

		public static void LogError(string message, params object[] args)
		{
			LogError(string.Format(message, args));
		}
	}
}
