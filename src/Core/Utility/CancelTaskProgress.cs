namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// The progress of a long task, shared between the thread that does the work and the one
    /// that shows it: the worker sets the fraction done and a message, the viewer reads them and
    /// may ask the task to stop.
    /// </summary>
    public class CancelTaskProgress
    {
        private volatile string mTaskTitle = string.Empty;
        private volatile string mProgressMessage = string.Empty;
        private double mProgressFraction;
        private volatile bool mIsCancelRequested;

        /// <summary>
        /// A new progress for a task with the title, showing the message.
        /// </summary>
        public static CancelTaskProgress Build(string taskTitle, string message)
        {
            var progress = new CancelTaskProgress();
            progress.StartNew(taskTitle);
            progress.ProgressMessage = message;
            return progress;
        }

        public string TaskTitle => mTaskTitle;

        public string ProgressMessage
        {
            get { return mProgressMessage; }
            set { mProgressMessage = value ?? string.Empty; }
        }

        /// <summary>
        /// The part done, from 0 to 1.
        /// </summary>
        public double ProgressFraction
        {
            get { return System.Threading.Volatile.Read(ref mProgressFraction); }
            set { System.Threading.Volatile.Write(ref mProgressFraction, value); }
        }

        public bool IsCancelRequested => mIsCancelRequested;

        /// <summary>
        /// Starts a new task: takes its title, clears the message and the part done, and withdraws
        /// an earlier request to stop.
        /// </summary>
        public void StartNew(string taskTitle)
        {
            mTaskTitle = taskTitle ?? string.Empty;
            ProgressMessage = string.Empty;
            ProgressFraction = 0;
            mIsCancelRequested = false;
        }

        /// <summary>
        /// Asks the task to stop.
        /// </summary>
        public void RequestCancel()
        {
            mIsCancelRequested = true;
        }
    }
}
