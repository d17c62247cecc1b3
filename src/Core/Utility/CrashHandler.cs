using System;
using System.Diagnostics;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// How the program treats failures it did not expect.
    /// </summary>
    public static class CrashHandler
    {
        /// <summary>
        /// Whether the program should catch its own unhandled exceptions and send a crash report:
        /// yes, unless a debugger is attached (which should stop at the exception instead).
        /// </summary>
        public static bool HandleCrashes()
        {
            return !Debugger.IsAttached;
        }

        /// <summary>
        /// Records a failure the program recovered from, without telling the user: the place it
        /// happened and the exception with its stack go to the log.
        /// </summary>
        public static void SilentCrashReport(string where, Exception e)
        {
            Log.Error("Silent crash report from {0}: {1}", where, e?.ToString() ?? "(no exception)");
        }
    }
}
