/*
 * Collects a beta tester's feedback report in a modal window and, on a valid submit, exposes the
 * choices through read-only properties that the caller reads after ShowDialog returns true. The
 * constructor fills both drop-down lists from localised strings split on '|'. The submit handler
 * treats entry 0 of each list as nothing chosen, so it stores each index shifted down by one. A
 * text-changed handler keeps a remaining-characters counter in step with the 256-character limit.
 */
using System;

using System.Windows.Controls;
using IXRARIX.Core.Localisation;
using IXRARIX.Core.Utility;
using System.Windows;
using System.Windows.Media;
using System.Net.NetworkInformation;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Dialogs
{
    public partial class BetaTestFeedbackForm : Window
    {
        /// <summary>
        /// These properties are set only by a successful submit, and after a cancel they keep their
        /// defaults.
        /// </summary>
        public string Message { get; private set; }
        public int Area { get; private set; }
        public int ReportType { get; private set; }
        public bool SendProjectFile { get; private set; }
        public bool SendGraphic { get; private set; }

        public BetaTestFeedbackForm(bool canSaveProject)
        {
            InitializeComponent();

            Title = Product.Information.Name + " " + TM.S("feedback-title");
            mAreaOption.ItemsSource = TM.S("feedback-areas").Split('|');
            mAreaOption.SelectedIndex = 0;
            mTypeOption.ItemsSource = TM.S("feedback-types").Split('|');
            mTypeOption.SelectedIndex = 0;
            mCustomerMessage.MaxLength = 256;
            mSendProjectFile.Content = TM.S("feedback-send-project");
            mSendProjectFile.IsEnabled = canSaveProject;
            mSendGraphics.Content = TM.S("feedback-send-graphics");
            mSubmitButton.Content = TM.S("feedback-submit");
            mCancelButton.Content = TM.S("feedback-cancel");
            mCharactersRemaining.Visibility = Visibility.Hidden;
            mError.Visibility = Visibility.Hidden;
        }

        private void mSubmitButton_Click(object sender, RoutedEventArgs e)
        {
            mError.Visibility = Visibility.Hidden;

            // The checks run in order and only the first failure is shown. The message must be at
            // least 15 characters long.
            if (mAreaOption.SelectedIndex == 0)
            {
                Error(TM.S("feedback-error-select-area"));
            }
            else if (mTypeOption.SelectedIndex == 0)
            {
                Error(TM.S("feedback-error-select-type"));
            }
            else if (mCustomerMessage.Text.Length < 15)
            {
                Error(TM.S("feedback-error-no-message"));
            }
            else
            {
                // Dropping the placeholder entry means that picking list entry 4 gives Area 3.
                Area = mAreaOption.SelectedIndex - 1;
                Debugging.CheckCondition(Area <= 9);

                ReportType = mTypeOption.SelectedIndex - 1;
                Debugging.CheckCondition(ReportType <= 4);

                Message = mCustomerMessage.Text;

                // Area 3 forces SendGraphic on even when the graphics box is unchecked. IsChecked
                // is a nullable bool, which is why it is compared with true.
                SendGraphic = mSendGraphics.IsChecked == true || Area == 3;
                SendProjectFile = mSendProjectFile.IsChecked == true;
                // Setting DialogResult to true is what makes ShowDialog return true to the caller.
                DialogResult = true;
                Close();
            }

        }

        void Error(String msg)
        {
            mError.Content = msg;
            mError.Visibility = Visibility.Visible;
        }

        private void mCustomerMessage_TextChanged(object sender, TextChangedEventArgs e)
        {
            int maxMessageSize = 25;
            int len = 256 - mCustomerMessage.Text.Length;

            // The counter appears only past 50 characters and turns red once fewer than 25 remain.
            // For example, at 240 characters len is 16 and shows in red, while at 200 characters
            // it is 56 and shows in gray.
            if (mCustomerMessage.Text.Length > 50)
            {
                mCharactersRemaining.Content = String.Format(TM.S("feedback-characters-remaining"), len);
                mCharactersRemaining.Visibility = Visibility.Visible;

                if (len < maxMessageSize)
                    mCharactersRemaining.Foreground = new SolidColorBrush(Colors.Red);
                else
                    mCharactersRemaining.Foreground = new SolidColorBrush(Colors.Gray);
            }
            else
            {
                mCharactersRemaining.Visibility = Visibility.Hidden;
            }
        }
    }
}
