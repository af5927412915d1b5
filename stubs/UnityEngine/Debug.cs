// Stand-in for Unity's Debug (see README): each log call writes one line to standard output.
using System;

namespace UnityEngine
{
    public sealed class Debug
    {
        public static void Log(object message) => Console.WriteLine("Log: " + Text(message));

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));

        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));

        /// <summary>Type and message, with the frame that threw when there is one.</summary>
        public static void LogException(Exception exception)
        {
            string line = "Exception: " + exception.GetType().FullName + ": " + exception.Message;
            string trace = exception.StackTrace;
            if (!string.IsNullOrEmpty(trace))
            {
                line += " (" + trace.Split('\n')[0].Trim() + ")";
            }
            Console.WriteLine(line);
        }

        private static string Text(object message) => message == null ? "Null" : message.ToString().Replace("\r", "").Replace("\n", " | ");
    }
}
