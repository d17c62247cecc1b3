using System;
using System.Diagnostics;
using System.Windows.Input;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Opens the program's pages on the vendor's web site in the user's browser: help (of the
    /// running major version), FAQ, training and technical support. The product key ("va") names
    /// the product's part of the site.
    /// </summary>
    public static class WebUtilities
    {
        const string kSite = "https://www.vendor.example/";

        public static void OnFAQ(object sender, ExecutedRoutedEventArgs e)
        {
            Open(kSite + "faq/");
        }

        public static void OnHelp(object sender, ExecutedRoutedEventArgs e, string product)
        {
            Open($"{kSite}{product}/{Product.Information.Major}/index.html");
        }

        public static void OnViewTraining(object sender, ExecutedRoutedEventArgs e, string product)
        {
            Open($"{kSite}{product}/training/");
        }

        public static void OnTechnicalSupport(object sender, ExecutedRoutedEventArgs e)
        {
            Open(kSite + "support/");
        }

        /// <summary>
        /// Opens the address with the system's browser; a failure is logged.
        /// </summary>
        static void Open(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Core.Utility.Log.Error("Could not open {0}: {1}", url, ex.Message);
            }
        }
    }
}
