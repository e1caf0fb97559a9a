// Stand-in for the Unity engine (UnityEngine.Debug): not the engine; enough for the game's scripts to run.
using System;

namespace UnityEngine
{
    // One line per call on Console.Out.
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }

        public static void LogException(Exception exception)
        {
            PlayerLoop.lastException = exception;
            Console.Out.WriteLine("Exception: " + exception);
        }
    }
}
