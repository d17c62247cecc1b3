using System;
using System.Globalization;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// The facts about the session that head the log: when it started, on which system, runtime,
    /// culture and processor count. They are written once, when the class is first touched (the
    /// main window does so at start-up through <see cref="Data"/>).
    /// </summary>
    public sealed class LogData
    {
        /// <summary>
        /// The session's data; reading it writes the session header to the log.
        /// </summary>
        public static readonly LogData Data = new LogData();

        LogData()
        {
            Started = DateTime.Now;
            Log.Information($"Session started {Started.ToString("u", CultureInfo.InvariantCulture)} on {Environment.OSVersion} ({(Environment.Is64BitProcess ? "64" : "32")}-bit), " +
                $".NET {Environment.Version}, culture {CultureInfo.CurrentCulture.Name}, {Environment.ProcessorCount} processors");
        }

        /// <summary>
        /// When the session started.
        /// </summary>
        public DateTime Started { get; }
    }
}
