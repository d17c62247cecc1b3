using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// The log of a pipeline task, oldest entry first. Immutable: adding an entry gives a new log,
    /// so a task info can tell a changed log by reference.
    /// </summary>
    public class PipelineLog : IEnumerable<LogEntry>
    {
        private readonly ImmutableList<LogEntry> mEntries;

        /// <summary>
        /// The log with no entries.
        /// </summary>
        public static readonly PipelineLog Empty = new PipelineLog(ImmutableList<LogEntry>.Empty);

        private PipelineLog(ImmutableList<LogEntry> entries)
        {
            mEntries = entries;
        }

        public int Count => mEntries.Count;

        /// <summary>
        /// A new log with the line added at the end.
        /// </summary>
        public PipelineLog Add(string text) => new PipelineLog(mEntries.Add(new LogEntry(text, false)));

        /// <summary>
        /// A new log with the heading added at the end.
        /// </summary>
        public PipelineLog AddHeading(string text) => new PipelineLog(mEntries.Add(new LogEntry(text, true)));

        public IEnumerator<LogEntry> GetEnumerator() => mEntries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
