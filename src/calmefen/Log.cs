using System;

namespace calmefen
{
    /// <summary>
    /// The log: info, warnings, errors and asserts, written to the console.
    /// Not static, so the game's Alsanor.Hex4.Log can take its members over.
    /// </summary>
    public class Log
    {
        protected Log()
        {
        }

        public static void Info(string message)
        {
            Console.WriteLine("[Info] " + message);
        }

        public static void Warning(string message, string detail = "")
        {
            Console.WriteLine("[Warning] " + message + (string.IsNullOrEmpty(detail) ? "" : " " + detail));
        }

        public static void Error(string message, string detail = "")
        {
            Console.WriteLine("[Error] " + message + (string.IsNullOrEmpty(detail) ? "" : " " + detail));
        }

        /// <summary>
        /// Returns the condition; a false one is logged as an error.
        /// </summary>
        public static bool Assert(bool condition, string message)
        {
            if (!condition) {
                Error("Assert: " + message);
            }
            return condition;
        }

        public static bool AssertWarning(bool condition, string message)
        {
            if (!condition) {
                Warning("Assert: " + message);
            }
            return condition;
        }

        public static bool AssertFatal(bool condition, string message)
        {
            if (!condition) {
                Error("Fatal: " + message);
            }
            return condition;
        }
    }
}
