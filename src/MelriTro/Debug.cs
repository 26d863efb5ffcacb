/*
 * Stands in for Unity logging inside the MelriTro namespace, so Debug calls here resolve to these
 * empty methods instead of to UnityEngine.Debug.
 */
using System.Diagnostics;

namespace MelriTro
{
    /// <summary>
    /// Inside the MelriTro namespace this class hides UnityEngine.Debug. Every call compiles but
    /// produces no output.
    /// </summary>
    public class Debug
    {
        /// <summary>
        /// No method shown here reads this flag.
        /// </summary>
        public static bool ShowLog = true;

        public static void Log(object log)
        {
        }
        public static void Log(string log)
        {
        }

        public static void LogObjs(params object[] objs)
        {
        }
        public static void LogWarning(object log)
        {
        }

        public static void LogWarning(string log)
        {
        }

        public static void LogError(object log)
        {
        }

        public static void LogError(string log)
        {
        }

        public static void LogWarningFormat(string log, params object[] obj)
        {
        }

        public static void LogErrorFormat(string log, params object[] obj)
        {
        }
        private static string GetStackTrace()
        {
            // Passing true makes the trace include file names and line numbers when debug symbols
            // are available.
            return new StackTrace(true).ToString();
        }
    }
}
