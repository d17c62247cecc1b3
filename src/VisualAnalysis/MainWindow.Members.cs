using System;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// The members of the main window that none of the first partials holds: what the constructor
    /// and the layout reader hook up, the result case the case cycler steps through, and the
    /// handler of the Reset Rotation Point command.
    /// </summary>
    public partial class MainWindow : RibbonWindow, IVAMessageBroadcaster, ICutPlaneGraphics
    {
        /// <summary>
        /// The result case the result views show (the result filter's visible case).
        /// </summary>
        public ResultCase VisibleServiceCase
        {
            get => VAResultFilter.Filter.VisibleResultCase;
            set => VAResultFilter.Filter.VisibleResultCase = value;
        }

        /// <summary>
        /// Once the window is up it takes its stored place (the Window* bindings were first read
        /// before the constructor made mWinLocation, so they are read again now), and the keyboard
        /// goes to the document (the views) rather than to a tool window, so the views' shortcuts
        /// work at once. Changes sent through the messenger are broadcast from the UI thread.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnPropertyChanged(nameof(WindowLeft));
            OnPropertyChanged(nameof(WindowTop));
            OnPropertyChanged(nameof(WindowWidth));
            OnPropertyChanged(nameof(WindowHeight));
            // Changes sent from worker threads (e.g. the connection design) reach the views here.
            Messenger.Default.Register<Change>(this, change => Dispatcher.BeginInvoke(new Action(() => BroadcastChangeMessage(change))));
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(GetFocusBackToFrame), null);
        }

        /// <summary>
        /// Runs after a saved docking layout was restored (ReadDocking): a find tool the layout
        /// docked fills itself, as when it is made visible, and the focus returns to the document.
        /// </summary>
        object OnDockingLayoutLoaded(object arg)
        {
            if (mFindToolParent.State == DockingWindowState.Docked)
                OnOnFindToolMadeVisible(null, null);
            return GetFocusBackToFrame(arg);
        }

        /// <summary>
        /// The graphic view rotates about the centre of the visible model again.
        /// </summary>
        void OnResetRotationPoint(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            TabbedWindowFrame.GraphicController.ResetRotationPoint();
            e.Handled = true;
        }
    }
}
