using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// A small window that shows a task's progress (title, message and a bar), read from the
    /// shared progress ten times a second, centred on the owner's bounds; with cancel, its
    /// button asks the task to stop.
    /// </summary>
    public class ProgressDialog : Window
    {
        private readonly CancelTaskProgress mProgress;
        private readonly TextBlock mMessage = new TextBlock { Margin = new Thickness(0, 0, 0, 8), TextWrapping = TextWrapping.Wrap };
        private readonly ProgressBar mBar = new ProgressBar { Height = 18, Minimum = 0, Maximum = 1 };
        private readonly DispatcherTimer mTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };

        public ProgressDialog(CancelTaskProgress progress, Rect ownerBounds, bool topmost, bool canCancel)
        {
            mProgress = progress;
            Width = 360;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = topmost;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = ownerBounds.Left + (ownerBounds.Width - Width) / 2;
            Top = ownerBounds.Top + ownerBounds.Height / 3;

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(mMessage);
            panel.Children.Add(mBar);
            if (canCancel)
            {
                var cancel = new Button { Content = "Cancel", Width = 75, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
                cancel.Click += (s, e) => mProgress.RequestCancel();
                panel.Children.Add(cancel);
            }
            Content = panel;

            mTimer.Tick += (s, e) => ShowProgress();
            Loaded += (s, e) => mTimer.Start();
            Closed += (s, e) => mTimer.Stop();
            ShowProgress();
        }

        private void ShowProgress()
        {
            Title = mProgress.TaskTitle;
            mMessage.Text = mProgress.ProgressMessage;
            mBar.Value = mProgress.ProgressFraction;
        }
    }
}
