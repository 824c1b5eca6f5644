// Stand-in for Unity's Debug (UnityEngine): log calls written to the console with a level prefix.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Console.WriteLine("[Log] " + Text(message));

        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + Text(message));

        public static void LogError(object message) => Console.WriteLine("[Error] " + Text(message));

        public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);

        /// <summary>
        /// Unity compiles Debug.Assert calls out unless UNITY_ASSERTIONS is defined; this stub
        /// always runs them.
        /// </summary>
        public static void Assert(bool condition)
        {
            if (!condition) Console.WriteLine("[Assert] Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Console.WriteLine("[Assert] " + Text(message));
        }
    }
}
