using System;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// The progress of a task that a view can watch: whether the task is running, its message and
    /// percent done, and an event raised when they change.
    /// </summary>
    public interface IEventTaskProgress
    {
        /// <summary>
        /// True while the task runs.
        /// </summary>
        bool IsOpen { get; }

        string ProgressMessage { get; }

        /// <summary>
        /// Percent done, 0 to 100.
        /// </summary>
        int ProgressPercent { get; }

        /// <summary>
        /// Raised when the state, message or percent changes.
        /// </summary>
        event EventHandler ProgressEvent;
    }
}
