using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Preferences;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// The splash window shown while the program starts, and the controller's user interface until
    /// the main window exists: it answers the controller's questions with message boxes, and keeps
    /// the window layout stored in a project opened at start-up so that the main window can read it
    /// (<see cref="Reader"/>) once it is built.
    /// </summary>
    /// <typeparam name="T">The controller's change type.</typeparam>
    public class StartupUI<T> : IMessageBroadcaster<T>, IMessenger
    {
        readonly string mProductName;
        readonly Window mSplash;
        byte[] mLayout;

        /// <summary>
        /// Shows the splash window of <paramref name="productName"/>.
        /// </summary>
        public StartupUI(string productName)
        {
            mProductName = productName;
            mSplash = new Window
            {
                Title = productName,
                Width = 360,
                Height = 140,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = false,
                Topmost = true,
                Background = Brushes.White,
                BorderBrush = Brushes.SteelBlue,
                BorderThickness = new Thickness(2),
                Content = new StackPanel
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Children =
                    {
                        new TextBlock { Text = productName, FontSize = 24, FontWeight = FontWeights.SemiBold, HorizontalAlignment = HorizontalAlignment.Center },
                        new TextBlock { Text = "Starting...", FontSize = 12, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Center },
                    }
                }
            };
            mSplash.Show();
        }

        /// <summary>
        /// The window layout of the project opened during start-up, or null when none was read.
        /// The caller owns (and disposes) the reader.
        /// </summary>
        public BinaryReader Reader => mLayout == null ? null : new BinaryReader(new MemoryStream(mLayout, false));

        /// <summary>
        /// Closes the splash window. The questions asked afterwards still get their message boxes.
        /// </summary>
        public void Close()
        {
            if (mSplash.IsVisible)
                mSplash.Close();
        }

        #region IMessageBroadcaster

        /// <summary>
        /// Nothing is shown yet that a change could update, so changes are not passed on.
        /// </summary>
        public void BroadcastChangeMessage(T change)
        {
        }

        public void BroadcastBusy(bool expectLong)
        {
            if (expectLong)
                Mouse.OverrideCursor = Cursors.Wait;
        }

        public void BroadcastReady()
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// No filter hides anything before the views exist, so everything is visible.
        /// </summary>
        public bool IsVisibleForDelete(BaseData dataItem)
        {
            return true;
        }

        /// <summary>
        /// The preferences are edited from the main window; at start-up the user is told so.
        /// </summary>
        public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings)
        {
            BroadcastMessage("The preferences can be changed once {0} has started.", mProductName);
        }

        /// <summary>
        /// No views exist yet, so there is no layout to write.
        /// </summary>
        public void WriteUI(BinaryWriter stream)
        {
        }

        /// <summary>
        /// Keeps the rest of the stream (the layout block that ends a project file) for the main
        /// window.
        /// </summary>
        public void ReadUI(BinaryReader stream)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                stream.BaseStream.CopyTo(copy);
                mLayout = copy.ToArray();
            }
        }

        #endregion

        #region IMessenger

        public void BroadcastMessage(string format, params object[] args)
        {
            string text = args != null && args.Length > 0 ? string.Format(format, args) : format;
            Show(text, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public void BroadcastFailure(string message)
        {
            BroadcastReady();
            Show(message, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public bool AskQuestion(string format, params object[] args)
        {
            return Show(string.Format(format, args), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// A button for each option that is not blank; the index of the one clicked, or null when
        /// the window is closed without a choice.
        /// </summary>
        public int? AskMultipleChoice(string question, string[] options)
        {
            int? choice = null;
            Window dialog = new Window
            {
                Title = mProductName,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true,
            };
            StackPanel panel = new StackPanel { Margin = new Thickness(12), MinWidth = 280 };
            if (!string.IsNullOrEmpty(question))
                panel.Children.Add(new TextBlock { Text = question, TextWrapping = TextWrapping.Wrap, MaxWidth = 420, Margin = new Thickness(0, 0, 0, 10) });
            for (int i = 0; i < options.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(options[i]))
                    continue;
                int index = i;
                Button button = new Button { Content = options[i], Margin = new Thickness(0, 3, 0, 3), Padding = new Thickness(8, 3, 8, 3) };
                button.Click += (s, e) =>
                {
                    choice = index;
                    dialog.DialogResult = true;
                };
                panel.Children.Add(button);
            }
            dialog.Content = panel;
            dialog.ShowDialog();
            return choice;
        }

        public bool IsControlKeyDown => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

        public bool IsShiftKeyDown => Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

        #endregion

        /// <summary>
        /// A message box over the splash window (which is topmost, so the box must not hide behind it).
        /// </summary>
        MessageBoxResult Show(string text, MessageBoxButton buttons, MessageBoxImage image)
        {
            bool wasBusy = Mouse.OverrideCursor != null;
            Mouse.OverrideCursor = null;
            MessageBoxResult result = mSplash.IsVisible
                ? MessageBox.Show(mSplash, text, mProductName, buttons, image)
                : MessageBox.Show(text, mProductName, buttons, image);
            if (wasBusy)
                Mouse.OverrideCursor = Cursors.Wait;
            return result;
        }
    }
}
