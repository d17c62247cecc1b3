using System;
using System.ComponentModel;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// View model of a small progress display (a bar or circle with a title and a message) that
    /// follows one task's progress. Hand it the task with <see cref="SetTask"/>; it listens to the
    /// task's ProgressEvent and tells the view when its values change.
    /// </summary>
    public class LightProgressVM : INotifyPropertyChanged
    {
        /// <summary>
        /// A model whose title is "Working" while the task runs.
        /// </summary>
        public LightProgressVM()
            : this(null)
        {
        }

        /// <summary>
        /// A model whose title is worked out from the running task by <paramref name="titleOf"/>.
        /// </summary>
        public LightProgressVM(Func<IEventTaskProgress, string> titleOf)
        {
            mTitleOf = titleOf;
        }

        /// <summary>
        /// Follows another task (null: none). The view is refreshed at once.
        /// </summary>
        public void SetTask(IEventTaskProgress task)
        {
            if (mTask != null)
                mTask.ProgressEvent -= OnProgress;

            mTask = task;

            if (mTask != null)
                mTask.ProgressEvent += OnProgress;

            OnProgress(this, EventArgs.Empty);
        }

        /// <summary>
        /// The task followed, or null.
        /// </summary>
        public IEventTaskProgress Task => mTask;

        /// <summary>
        /// True while the task runs.
        /// </summary>
        public bool IsBusy => mTask != null && mTask.IsOpen;

        /// <summary>
        /// What is being done ("Analyzing", "Working", …); empty when nothing runs.
        /// </summary>
        public string Title
        {
            get
            {
                if (!IsBusy)
                    return string.Empty;
                return mTitleOf != null ? mTitleOf(mTask) : "Working";
            }
        }

        /// <summary>
        /// The task's current message; empty when nothing runs.
        /// </summary>
        public string Message => IsBusy ? mTask.ProgressMessage : string.Empty;

        /// <summary>
        /// Percent done, 0 to 100 (0 when nothing runs).
        /// </summary>
        public int Percent => IsBusy ? mTask.ProgressPercent : 0;

        /// <summary>
        /// True while the task runs but has not yet reported any percentage.
        /// </summary>
        public bool IsIndeterminate => IsBusy && mTask.ProgressPercent == 0;

        /// <summary>
        /// Title and message as one line ("Analyzing: Solving 40%"); empty when nothing runs.
        /// </summary>
        public string Description
        {
            get
            {
                if (!IsBusy)
                    return string.Empty;
                string msg = Message;
                string text = string.IsNullOrEmpty(msg) || msg == Title ? Title : Title + ": " + msg;
                return Percent > 0 ? string.Format("{0} {1}%", text, Percent) : text;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnProgress(object sender, EventArgs e)
        {
            // Bindings marshal scalar property changes to the UI thread themselves.
            var handler = PropertyChanged;
            if (handler == null)
                return;
            handler(this, new PropertyChangedEventArgs(nameof(IsBusy)));
            handler(this, new PropertyChangedEventArgs(nameof(Title)));
            handler(this, new PropertyChangedEventArgs(nameof(Message)));
            handler(this, new PropertyChangedEventArgs(nameof(Percent)));
            handler(this, new PropertyChangedEventArgs(nameof(IsIndeterminate)));
            handler(this, new PropertyChangedEventArgs(nameof(Description)));
        }

        IEventTaskProgress mTask;
        readonly Func<IEventTaskProgress, string> mTitleOf;
    }
}
