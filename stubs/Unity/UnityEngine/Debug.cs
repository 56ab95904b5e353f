// Stand-in for UnityEngine's Debug: writes to standard error only when UNITY_LOG=1 (Unity cannot be had here).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        internal static readonly bool On = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("WARNING ", message);
        }

        public static void LogError(object message)
        {
            Write("LOGERROR ", message);
        }

        private static void Write(string prefix, object message)
        {
            if (On)
            {
                Console.Error.WriteLine(prefix + message);
            }
        }
    }
}
