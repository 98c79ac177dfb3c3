// Stand-in for the Unity engine (UnityEngine.dll): the log, printed to standard output with its level.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public sealed class Debug
    {
        static readonly object s_lock = new object();

        /// <summary>
        /// Unity also records a stack trace, but here only the level and the message are printed.
        /// </summary>
        static void Write(LogType type, string message)
        {
            lock (s_lock)
                Console.WriteLine("[" + type + "] " + message);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message == null ? "Null" : message.ToString());
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.ToString());
        }
    }
}
