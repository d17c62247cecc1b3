/*
 * Keeps a small reminder window pinned near the bottom-right corner of its owner, and the user
 * opens the feedback form from it. The constructor stores the submit delegate and subscribes to
 * the owner's move, resize and state events, which realign or hide the window. Clicking the send
 * button hides the reminder, runs the feedback form modally, passes the form's values to the
 * delegate and then shows the reminder again.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using IXRARIX.Core.Localisation;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Dialogs
{
    public partial class BetaTestReminderWindow : Window
    {
        /// <summary>
        /// It is called with area, report type, message, send-project flag and send-graphic flag,
        /// and a false return makes the window show a warning.
        /// </summary>
        Func<int, int, string, bool, bool, bool> SubmitFeedback;

        bool mCanSaveProject;

        public BetaTestReminderWindow(Window owner, bool canSaveProject, Func<int, int, string, bool, bool, bool> submitFeedback)
        {
            InitializeComponent();

            SubmitFeedback = submitFeedback;

            mCanSaveProject = canSaveProject;

            Closing += BetaTestReminderWindow_Closing;

            // set owner
            this.Owner = owner;

            owner.LocationChanged +=owner_StateOrSizeChanged;
            owner.StateChanged += owner_StateOrSizeChanged;
            owner.SizeChanged += owner_StateOrSizeChanged;
        }

        private void BetaTestReminderWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close attempt is cancelled, so the reminder can be hidden but not closed.
            e.Cancel = true;
        }

        private void mLayoutGrid_Loaded(object sender, RoutedEventArgs e)
        {
            AlignToOwner();
        }

        void owner_StateOrSizeChanged(object sender, EventArgs e)
        {
            // A minimized owner hides the reminder, and any other state shows it again. A
            // maximized owner leaves its position as it was.
            if (Owner.WindowState == WindowState.Minimized)
                Visibility = Visibility.Hidden;
            else
            {
                Visibility = Visibility.Visible;

                if (Owner.WindowState != WindowState.Maximized)
                {
                    AlignToOwner();
                }
            }
        }

        private void AlignToOwner()
        {
            Window ownerWindow = Owner;

            // For example, an owner at Left 100 with Width 800 has right 900, so a reminder 200
            // wide gets Left 680. Top uses a margin of 30 from the owner's bottom in the same way.
            double right = ownerWindow.Left + ownerWindow.Width;
            double bottom = ownerWindow.Top + ownerWindow.Height;

            Left = right - this.Width - 20;
            Top = bottom - this.Height - 30;
        }

        private void mSendFeedbackButton_Click(object sender, RoutedEventArgs e)
        {
            // The reminder stays hidden while the form is open. The form is owned by the reminder,
            // so it stays above it.
            this.Visibility = Visibility.Hidden;

            //create new feedback form with defaults
            BetaTestFeedbackForm form = new BetaTestFeedbackForm(mCanSaveProject);
            // The project option is enabled in the form only when the flag given to this window
            // allowed saving.
            form.Owner = this;

            bool? result = form.ShowDialog();

            //if result is null it means the form was closed with alt F4 or x in the corner
            if (result != null)
            {
                //send feedback
                if (result == true)
                {
                    if (!SubmitFeedback(form.Area, form.ReportType, form.Message, form.SendProjectFile, form.SendGraphic))
                    {
                        MessageBox.Show(TM.S("feedback-message-failed"),Product.Information.Name, MessageBoxButton.OK ,MessageBoxImage.Warning);
                    }

                }
            }

            //visualize this window
            this.Visibility = Visibility.Visible;
        }
    }
}
