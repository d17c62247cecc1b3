using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Ribbon;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow, IVAMessageBroadcaster, ICutPlaneGraphics, INotifyPropertyChanged
    {
        #region Event Handler
        /// <summary>
        /// Runs on each activation. When the saved window location says the window was maximized,
        /// it puts the window back in the maximized state.
        /// </summary>
        private void MainWindow_OnActivated(object s, RoutedEventArgs e)
        {
            // A null mWinLocation falls to false, so without a saved location the window state
            // stays as it is.
            if (this.mWinLocation?.IsMaximized ?? false)
            {
                WindowState = WindowState.Maximized;
            }
        }
        #endregion Event Handler

        #region Private Methods

        /// <summary>
        /// True only for a selected member that is not the one held in mFormatPaintMember, so the
        /// format-paint source itself does not count.
        /// </summary>
        private bool IsLastSelected(Member m)
        {
            return m.IsSelected && !ReferenceEquals(m, this.mFormatPaintMember);
        }

        /// <summary>
        /// Same rule as for members, checked against mFormatDesignGroup.
        /// </summary>
        private bool IsLastSelected(DesignGroup g)
        {
            return g.IsSelected && !ReferenceEquals(g, this.mFormatDesignGroup);
        }

        private object GetFocusBackToFrame(object arg)
        {
            // With no docked documents, nothing is activated. Otherwise the first document takes
            // focus.
            if (this.mDockingSite.Documents.Count > 0)
            {
                this.mDockingSite.Documents[ 0 ].Activate();
            }
            // The argument is unused and the result is always null.
            return null;
        }

        #endregion Private Methods
    }
}
