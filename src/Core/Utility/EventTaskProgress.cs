using System;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// The progress of a task that reports each change through <see cref="ProgressEvent"/>: the
    /// worker sets the message and percent done, and a dialog showing them listens to the event.
    /// </summary>
    public class EventTaskProgress : IEventTaskProgress
    {
        private volatile string mTaskTitle = string.Empty;
        private volatile string mProgressMessage = string.Empty;
        private volatile int mProgressPercent;
        private volatile bool mIsOpen;

        /// <summary>
        /// Raised when the task starts or is reset, and when its message or percent changes.
        /// </summary>
        public event EventHandler ProgressEvent;

        public string TaskTitle => mTaskTitle;

        /// <summary>
        /// True between <see cref="StartNew"/> and <see cref="Reset"/>.
        /// </summary>
        public bool IsOpen => mIsOpen;

        public string ProgressMessage
        {
            get { return mProgressMessage; }
            set
            {
                mProgressMessage = value ?? string.Empty;
                Raise();
            }
        }

        /// <summary>
        /// Percent done, 0 to 100; values outside are clamped.
        /// </summary>
        public int ProgressPercent
        {
            get { return mProgressPercent; }
            set
            {
                mProgressPercent = Math.Max(0, Math.Min(100, value));
                Raise();
            }
        }

        /// <summary>
        /// Starts a new task: takes its title as the message and sets the percent done to zero.
        /// </summary>
        public void StartNew(string taskTitle)
        {
            mTaskTitle = taskTitle ?? string.Empty;
            mProgressMessage = mTaskTitle;
            mProgressPercent = 0;
            mIsOpen = true;
            Raise();
        }

        /// <summary>
        /// Ends the task: clears the title, message and percent.
        /// </summary>
        public void Reset()
        {
            mTaskTitle = string.Empty;
            mProgressMessage = string.Empty;
            mProgressPercent = 0;
            mIsOpen = false;
            Raise();
        }

        private void Raise()
        {
            ProgressEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
