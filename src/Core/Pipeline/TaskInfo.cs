using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// What a finished pipeline task reports: its error (null when it succeeded), its warnings and
    /// its log. Immutable; <see cref="WithLog"/> gives a copy with another log.
    /// </summary>
    public class TaskInfo
    {
        /// <summary>
        /// A failed task.
        /// </summary>
        public TaskInfo(PipelineError error)
            : this(error, null, null)
        {
        }

        /// <summary>
        /// A task that succeeded, with its warnings (none when null).
        /// </summary>
        public TaskInfo(IEnumerable<string> warnings)
            : this(null, warnings, null)
        {
        }

        public TaskInfo(PipelineError error, IEnumerable<string> warnings, PipelineLog log)
        {
            Error = error;
            Warnings = warnings?.ToImmutableList() ?? ImmutableList<string>.Empty;
            Log = log ?? PipelineLog.Empty;
        }

        /// <summary>
        /// The error that stopped the task, or null.
        /// </summary>
        public PipelineError Error { get; }

        public IReadOnlyList<string> Warnings { get; }

        public PipelineLog Log { get; }

        /// <summary>
        /// This info with the given log; the same instance when the log is unchanged.
        /// </summary>
        public virtual TaskInfo WithLog(PipelineLog log)
        {
            if (log != Log)
            {
                return new TaskInfo(Error, Warnings, log);
            }
            return this;
        }
    }
}
