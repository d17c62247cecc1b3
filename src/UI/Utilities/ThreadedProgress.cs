using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Shows the progress of a long task in a small window that runs on its own UI thread, so it
    /// keeps drawing (and its Cancel button keeps working) while the main thread is busy with the
    /// task. The window reads the task's <see cref="CancelTaskProgress"/> a few times a second.
    /// </summary>
    public class ThreadedProgress
    {
        /// <summary>
        /// How long a task may run before the window appears, so quick tasks show nothing.
        /// </summary>
        static readonly TimeSpan kShowDelay = TimeSpan.FromMilliseconds(400);

        static readonly TimeSpan kPollInterval = TimeSpan.FromMilliseconds(150);

        readonly object mLock = new object();
        Dispatcher mDispatcher;

        /// <summary>
        /// Starts showing <paramref name="progress"/>, centred over <paramref name="owner"/>. With
        /// <paramref name="hideCancel"/> the task cannot be stopped from the window. A progress
        /// already shown is stopped first.
        /// </summary>
        public void Start(CancelTaskProgress progress, Window owner, bool hideCancel)
        {
            Stop();
            if (progress == null)
                return;

            // The owner lives on the calling thread, so its place is read here.
            Point? centre = null;
            if (owner != null && owner.IsLoaded)
                centre = new Point(owner.Left + owner.ActualWidth / 2, owner.Top + owner.ActualHeight / 2);

            ManualResetEventSlim started = new ManualResetEventSlim(false);
            Thread thread = new Thread(() =>
            {
                lock (mLock)
                    mDispatcher = Dispatcher.CurrentDispatcher;
                started.Set();
                Window window = BuildWindow(progress, hideCancel, centre);
                DispatcherTimer show = new DispatcherTimer { Interval = kShowDelay };
                show.Tick += (s, e) =>
                {
                    show.Stop();
                    window.Show();
                };
                show.Start();
                // Runs until Stop shuts the thread's dispatcher down, which also disposes the window.
                Dispatcher.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            started.Wait();
        }

        /// <summary>
        /// Closes the window (if it was shown) and ends its thread.
        /// </summary>
        public void Stop()
        {
            Dispatcher dispatcher;
            lock (mLock)
            {
                dispatcher = mDispatcher;
                mDispatcher = null;
            }
            dispatcher?.BeginInvokeShutdown(DispatcherPriority.Send);
        }

        static Window BuildWindow(CancelTaskProgress progress, bool hideCancel, Point? centre)
        {
            TextBlock message = new TextBlock { Margin = new Thickness(0, 0, 0, 6), TextTrimming = TextTrimming.CharacterEllipsis };
            ProgressBar bar = new ProgressBar { Minimum = 0, Maximum = 1, Height = 18 };
            Button cancel = new Button { Content = "Cancel", Width = 80, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            cancel.Click += (s, e) =>
            {
                progress.RequestCancel();
                cancel.IsEnabled = false;
            };
            StackPanel panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(message);
            panel.Children.Add(bar);
            if (!hideCancel)
                panel.Children.Add(cancel);

            Window window = new Window
            {
                Title = progress.TaskTitle,
                Content = panel,
                Width = 360,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.ToolWindow,
                ShowInTaskbar = false,
                Topmost = true,
                ShowActivated = false,
            };
            if (centre.HasValue)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = centre.Value.X - window.Width / 2;
                window.Top = centre.Value.Y - 60;
            }
            else
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // A closed window (by its frame) asks the task to stop, like Cancel.
            window.Closing += (s, e) =>
            {
                if (!hideCancel && window.Dispatcher.HasShutdownStarted == false)
                    progress.RequestCancel();
            };

            DispatcherTimer poll = new DispatcherTimer { Interval = kPollInterval };
            poll.Tick += (s, e) =>
            {
                window.Title = progress.TaskTitle;
                message.Text = progress.ProgressMessage;
                double fraction = progress.ProgressFraction;
                bar.IsIndeterminate = fraction <= 0;
                bar.Value = Math.Min(1, Math.Max(0, fraction));
            };
            poll.Start();
            return window;
        }
    }
}
