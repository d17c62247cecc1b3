using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// Counts how often each command is used in a session. <see cref="SendReport"/> adds the
    /// session's counts to the metrics file in the user's folder for the product.
    /// </summary>
    public class UserMetrics
    {
        private readonly string mFilePath;
        private readonly Dictionary<string, int> mCounts = new Dictionary<string, int>();
        private readonly DateTime mStarted = DateTime.Now;

        /// <param name="filePath">The text file the reports are added to.</param>
        public UserMetrics(string filePath)
        {
            mFilePath = filePath;
        }

        /// <summary>
        /// Counts one use of the command.
        /// </summary>
        public void Record(string command)
        {
            if (string.IsNullOrEmpty(command))
                return;
            lock (mCounts)
            {
                mCounts.TryGetValue(command, out int count);
                mCounts[command] = count + 1;
            }
        }

        /// <summary>
        /// How often the command was used in this session.
        /// </summary>
        public int Count(string command)
        {
            lock (mCounts)
            {
                return mCounts.TryGetValue(command, out int count) ? count : 0;
            }
        }

        /// <summary>
        /// Adds the session (its start, length and the count of each command) to the metrics
        /// file and starts counting afresh. A failure is logged and otherwise ignored.
        /// </summary>
        public void SendReport()
        {
            try
            {
                List<string> lines;
                lock (mCounts)
                {
                    lines = new List<string> { $"Session {mStarted:yyyy-MM-dd HH:mm:ss}, {(DateTime.Now - mStarted).TotalMinutes:F1} minutes" };
                    lines.AddRange(mCounts.OrderBy(kv => kv.Key).Select(kv => $"\t{kv.Key}\t{kv.Value}"));
                    mCounts.Clear();
                }
                Directory.CreateDirectory(Path.GetDirectoryName(mFilePath));
                File.AppendAllLines(mFilePath, lines);
            }
            catch (Exception e)
            {
                Log.Warning("Could not write the usage report: " + e.Message);
            }
        }
    }
}
