using System.Windows;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Dialogs;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Hands the library its ways to reach the user, once at start-up: data errors open the data
    /// error window, and the library's messages and yes/no questions become message boxes.
    /// </summary>
    public static class UIAssignment
    {
        public static void SetUI()
        {
            DataErrorWindow.SetUI();
            MessageBoxLink.Answerer = Answer;
        }

        static bool Answer(string message, string caption, MessageBoxLink.Kind kind)
        {
            switch (kind)
            {
                case MessageBoxLink.Kind.YesOrNo:
                    return MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                case MessageBoxLink.Kind.Warning:
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                case MessageBoxLink.Kind.Error:
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                default:
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    return false;
            }
        }
    }
}
