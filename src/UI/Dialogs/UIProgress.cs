namespace IXRARIX.UI.Dialogs
{
    using Core.Utility;
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using IXRARIX.UI.Controls;

    /// <summary>
    /// Standard pattern to use for progress dialogs that allow
    /// the user to cancel.
    /// Use like this:
    /// UIProgress ui = new UIProgress("some message");
    /// ui.Update(0.5); // half way
    /// ui.Close(); // close() calls cancel...
    /// </summary>
    public class UIProgress
    {
        private readonly CancelTaskProgress mProgress;
        private readonly CancellationTokenSource mCancel;

        /// <summary>
        /// Starts an asynchronous progress dialog without cancel.
        /// <param name="taskTitle">Title of dialog.</param>
        /// </summary>
        public UIProgress(string taskTitle)
        {
            mProgress = new CancelTaskProgress();
            mProgress.StartNew(taskTitle);
            mCancel = new CancellationTokenSource();
            // Reads MainWindow, so this constructor must be called on the UI thread that owns that
            // window.
            Window main = Application.Current.MainWindow;
            Run(new Rect(main.Left, main.Top, main.Width, main.Height), mProgress, mCancel.Token);
        }

        /// <summary>
        /// Update the display state.
        /// </summary>
        /// <param name="fraction"></param>
        public void Update(double fraction)
        {
            mProgress.ProgressFraction = fraction;
        }

        /// <summary>
        /// Update the display state.
        /// </summary>
        /// <param name="msg"></param>
        public void Update(string msg)
        {
            mProgress.ProgressMessage = msg;
        }

        /// <summary>
        /// Launch a modeless dialogue window with an estimated ownerBounds.
        /// </summary>
        /// <param name="ownerBounds"></param>
        /// <param name="progress"></param>
        private static void Run(Rect ownerBounds, CancelTaskProgress progress, CancellationToken cancel)
        {
            // Nothing is shown if cancellation came before the dialog started or there is no
            // progress object.
            if (cancel.IsCancellationRequested || progress == null)
                return;

            // The dialog gets its own STA thread and dispatcher. ShowDialog then blocks only that
            // thread, and the caller keeps working and posting updates.
            var thread = new System.Threading.Thread(() =>
            {
                ProgressDialog progressDialog = new ProgressDialog(progress, ownerBounds, true, false);
                // The timer is created on the dialog thread, so Close runs on the thread that owns
                // the window.
                AsyncCheckCancel(cancel, () => progressDialog.Close());
                progressDialog.ShowDialog();
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Just need to know when it is cancelled.
        /// </summary>
        /// <param name="cancel"></param>
        /// <param name="action"></param>
        private static void AsyncCheckCancel(CancellationToken cancel, Action action)
        {
            var timer = new DispatcherTimer();
            // Cancellation is polled every 100 ms, so the window can stay open up to that long
            // after Close.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            timer.Tick += (o, e) =>
            {
                if (cancel.IsCancellationRequested)
                {
                    action();
                    timer.Stop();
                }
            };
            timer.Start();
        }


        /// <summary>
        /// True while no cancellation has been requested.
        /// </summary>
        public bool IsActive
        {
            // Reads the cancel flag held by the progress object, which Close does not set.
            get { return mProgress.IsCancelRequested == false; }
        }


        /// <summary>
        /// Closes the window (cancels)
        /// </summary>
        public void Close()
        {
            // Only signals the token. The dialog thread closes the window on its next timer tick.
            mCancel.Cancel();
        }
    }
}
