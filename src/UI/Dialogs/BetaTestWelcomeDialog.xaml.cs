/*
 * Shows a welcome page loaded from the given URL together with the beta expiry date, and returns a
 * true dialog result when the user presses the run button. The button is enabled only when the
 * embedded browser raises LoadCompleted, so the page must finish loading before the program can be
 * started.
 */
using IXRARIX.Core.Localisation;
using IXRARIX.Core.Licensing;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace IXRARIX.UI.Dialogs
{
    public partial class BetaTestWelcomeDialog : Window
    {
        String HTMLData;

        public BetaTestWelcomeDialog(string url, DateTime expires)
        {
            InitializeComponent();

            Title = Product.Information.ProductNameAndVersion;
            mLoading.Content = TM.S("beta-welcome-loading");
            mExpires.Content = string.Format(TM.S("beta-welcome-expires"), expires.ToShortDateString());
            mRunButton.Content = TM.S("beta-welcome-run");
            // The run button waits until the welcome page has loaded.
            mRunButton.IsEnabled = false;
            mBrowserHolder.Source = new Uri(url);
        }

        private void mRunButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void mBrowserHolder_LoadCompleted(object sender, NavigationEventArgs e)
        {
            mRunButton.IsEnabled = true;
        }
    }
}
