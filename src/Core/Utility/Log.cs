using System;
using System.Diagnostics;
using System.Text;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// The program's log. Each entry is kept in memory, so <see cref="GetLog"/> can hand the text
    /// to an error message, and is also written to the trace listeners.
    /// </summary>
    public static class Log
    {
        private static readonly StringBuilder mText = new StringBuilder();

        /// <summary>
        /// Logs an error. With arguments the message is a composite format ("{0}"); without, it
        /// is written as is.
        /// </summary>
        public static void Error(string format, params object[] args) => Write("Error", format, args);

        public static void Warning(string message) => Write("Warning", message, null);

        public static void Information(string message) => Write("Information", message, null);

        /// <summary>
        /// Everything logged so far, one entry to a line.
        /// </summary>
        public static string GetLog()
        {
            lock (mText)
            {
                return mText.ToString();
            }
        }

        private static void Write(string level, string format, object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level}: {message}";
            lock (mText)
            {
                mText.AppendLine(line);
            }
            Trace.WriteLine(line);
        }
    }
}
