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
        private static volatile Level mLevel = Level.AllInformation;
        private static Action mBroadcaster;

        /// <summary>
        /// Which entries the log keeps.
        /// </summary>
        public enum Level
        {
            /// <summary>Errors only.</summary>
            ErrorsOnly,
            /// <summary>Errors and warnings.</summary>
            ErrorsAndWarnings,
            /// <summary>Everything: errors, warnings and information.</summary>
            AllInformation
        }

        /// <summary>
        /// Sets which entries are kept from now on (at start: all).
        /// </summary>
        public static void SetLevel(Level level) => mLevel = level;

        /// <summary>
        /// Sets the action called after each entry is kept (e.g. a log window that refreshes);
        /// null stops the calls. It runs on the thread that logged.
        /// </summary>
        public static void SetBroadcaster(Action broadcaster) => mBroadcaster = broadcaster;

        /// <summary>
        /// Logs an error. With arguments the message is a composite format ("{0}"); without, it
        /// is written as is.
        /// </summary>
        public static void Error(string format, params object[] args) => Write(Level.ErrorsOnly, "Error", format, args);

        public static void Warning(string message) => Write(Level.ErrorsAndWarnings, "Warning", message, null);

        public static void Information(string message) => Write(Level.AllInformation, "Information", message, null);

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

        private static void Write(Level entryLevel, string level, string format, object[] args)
        {
            if (entryLevel > mLevel)
                return;
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level}: {message}";
            lock (mText)
            {
                mText.AppendLine(line);
            }
            Trace.WriteLine(line);
            mBroadcaster?.Invoke();
        }
    }
}
