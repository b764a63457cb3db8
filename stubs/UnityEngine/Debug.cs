// Stand-in for UnityEngine.Debug: log messages go to standard output; debug lines draw nothing.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(null, message);

        public static void LogFormat(string format, params object[] args) => Write(null, Format(format, args));

        public static void LogWarning(object message) => Write("Warning: ", message);

        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", Format(format, args));

        public static void LogError(object message) => Write("Error: ", message);

        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", Format(format, args));

        public static void LogException(Exception exception) => Write("Exception: ", exception);

        /// <summary>
        /// Draws nothing; Unity draws it in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }

        /// <summary>
        /// Unlike Unity, no args skips string.Format, so braces stay as written.
        /// </summary>
        private static string Format(string format, object[] args) =>
            args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);

        private static void Write(string prefix, object message)
        {
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }
}
