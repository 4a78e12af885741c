// Stand-in for Unity's Debug: messages go to Player.log in the persistent data folder, as in a player build.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), kind + message + Environment.NewLine);
            }
            catch (IOException) { }
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        /// <summary>
        /// Unlike Unity's, each error is also added to the host's Errors list; Unity only writes it
        /// to the log.
        /// </summary>
        public static void LogError(object message)
        {
            Write("Error: ", message);
            StandIn.Host.Errors.Add(Convert.ToString(message));
        }
        public static void LogException(Exception exception) { LogError(exception); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
