// Stand-in for UnityEngine.Debug and Gizmos: log lines go to the console and to EngineLoop.Log;
// drawn rays and lines are kept in EngineLoop.DrawnLines so a host can read them.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Write(LogType.Log, message);

        public static void LogWarning(object message) => EngineLoop.Write(LogType.Warning, message);

        public static void LogWarningFormat(string format, params object[] args) => EngineLoop.Write(LogType.Warning, string.Format(format, args));

        public static void LogError(object message) => EngineLoop.Write(LogType.Error, message);

        /// <summary>
        /// Ignores context, which Unity uses to link the message to an object.
        /// </summary>
        public static void LogError(object message, Object context) => EngineLoop.Write(LogType.Error, message);

        public static void LogException(Exception exception) => EngineLoop.Write(LogType.Exception, exception);

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) => EngineLoop.DrawnLines.Add((start, start + dir, color));
    }

    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawRay(Vector3 from, Vector3 direction) => EngineLoop.DrawnLines.Add((from, from + direction, color));

        public static void DrawLine(Vector3 from, Vector3 to) => EngineLoop.DrawnLines.Add((from, to, color));

        /// <summary>
        /// Records a line from position to each vertex, not Unity's wireframe; submeshIndex is
        /// ignored.
        /// </summary>
        public static void DrawWireMesh(Mesh mesh, int submeshIndex, Vector3 position)
        {
            foreach (var vertex in mesh.vertices)
                EngineLoop.DrawnLines.Add((position, position + vertex, color));
        }
    }
}
