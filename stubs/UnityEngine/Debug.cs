// Stand-in for UnityEngine.Debug: writes each message to stdout with its level.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, object message) => Console.Out.WriteLine($"[{level}] {message}");
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        /// <summary>
        /// This stub draws nothing, while Unity shows the ray as a line in the Scene view for the
        /// given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
