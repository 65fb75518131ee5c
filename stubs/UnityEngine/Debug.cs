// Engine stand-in (UnityEngine): Debug: log lines to the console (warnings and errors prefixed) and a hook for the host and tests.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert with value 1; this stub has no such member.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        private static readonly object _lock = new object();

        /// <summary>Every log line (type and text) as it is written; for the host and tests.</summary>
        public static event Action<LogType, string> logged;

        /// <summary>When false nothing is written to the console (the hook still runs).</summary>
        public static bool WriteToConsole { get; set; } = true;

        public static bool isDebugBuild
        {
            // Always false in this stub, while Unity gives true in the Editor and in development
            // builds.
            get { return false; }
        }

        private static void Write(LogType type, string text, string detail)
        {
            string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : type == LogType.Exception ? "Exception: " : "";
            if (WriteToConsole)
            {
                lock (_lock)
                {
                    Console.WriteLine(prefix + text);
                    if (detail != null)
                    {
                        Console.WriteLine(detail);
                    }
                }
            }
            Action<LogType, string> h = logged;
            if (h != null)
            {
                h(type, text);
            }
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), null);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args), null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), null);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null)
            {
                Write(LogType.Exception, "Null", null);
                return;
            }
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace);
        }

        public static void Break()
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}
