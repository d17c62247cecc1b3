/*
 * Shows a BaseDataError in a modal dialog that binds directly to the error object. SetUI installs
 * the static ShowErrorMessage as BaseDataError's display hook, so an error raised elsewhere opens
 * a new window of this type and blocks until it closes. The expander shows or hides the details
 * panel and flips its own header text to match. The browse link opens Explorer at the error's
 * location when the error allows it.
 */
namespace IXRARIX.UI.Dialogs
{
    using System.Windows;
    using Core.Utility;
    using System.Windows.Navigation;
    using System.Diagnostics;

    /// <summary>
    /// Interaction logic for DataErrorWindow.xaml
    /// </summary>
    public partial class DataErrorWindow : Window
    {
        private readonly BaseDataError mError;

        public DataErrorWindow(BaseDataError error)
        {
            // The error becomes the DataContext and is used later by OnBrowse, so it is checked
            // before the window is built.
            Debugging.AssertObject(error, "error sent to DataErrorWindow");
            InitializeComponent();
            DataContext = error;
            mError = error;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            stacker.Visibility = Visibility.Visible;
            expander1.Header = "Hide Details";
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            stacker.Visibility = Visibility.Collapsed;
            expander1.Header = "Show Details";
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void OnBrowse(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                if (mError.CanBrowse)
                {
                    var psi = new ProcessStartInfo();
                    psi.FileName = "explorer.exe";
                    // Any quotes inside the path are removed before it is wrapped in quotes, so a
                    // path with spaces still reaches Explorer as a single argument.
                    psi.Arguments = "\"" + mError.BrowseToLocation.FullName.Replace("\"", string.Empty) + "\"";
                    Process.Start(psi);
                }
            }
            catch { }
        }

        public static void SetUI()
        {
            // Until this runs, BaseDataError.ShowErrorMessage keeps whatever handler it had
            // before.
            BaseDataError.ShowErrorMessage = ShowErrorMessage;
        }

        private static void ShowErrorMessage(BaseDataError error)
        {
            var ui = new DataErrorWindow(error);
            ui.ShowDialog();
        }

    }
}
