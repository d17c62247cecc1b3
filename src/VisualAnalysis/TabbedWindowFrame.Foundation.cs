using System.Windows;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// The frame's foundation design view (QuickFooting's options), shown in a window of its own, and
    /// the broadcast of changes that come from other threads.
    /// </summary>
    public partial class TabbedWindowFrame
    {
        /// <summary>
        /// The name of the foundation design view (DisplayThisControl).
        /// </summary>
        public const string VIEW_NAME_FOUND = "Foundation Design";

        FoundationDesignView mFoundationView;
        Window mFoundationWindow;

        /// <summary>
        /// The foundation design view: which foundations QuickFooting designs as footings, pier shafts
        /// and mats.
        /// </summary>
        public FoundationDesignView FoundationObj
        {
            get
            {
                if (mFoundationView == null)
                    mFoundationView = new FoundationDesignView();
                return mFoundationView;
            }
        }

        /// <summary>
        /// Shows the named view in a window owned by the main window (brought to the front when it
        /// is open already); with <paramref name="modal"/> the call returns when it is closed.
        /// </summary>
        public void DisplayThisControl(string viewName, bool modal)
        {
            Debugging.CheckCondition(viewName == VIEW_NAME_FOUND);
            if (viewName != VIEW_NAME_FOUND)
                return;

            FoundationObj.Reset();

            if (mFoundationWindow != null)
            {
                mFoundationWindow.Activate();
                return;
            }

            mFoundationWindow = new Window
            {
                Title = viewName,
                Content = FoundationObj,
                Owner = Window.GetWindow(this),
                Width = 420,
                Height = 360,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false
            };
            mFoundationWindow.Closed += (s, e) =>
            {
                // the view outlives its window, so it can be shown again
                mFoundationWindow.Content = null;
                mFoundationWindow = null;
            };

            if (modal)
                mFoundationWindow.ShowDialog();
            else
                mFoundationWindow.Show();
        }

        /// <summary>
        /// Turns the foundation design options off or on again (on re-reads the foundations).
        /// </summary>
        public void UpdateQuickFootingOptions(bool enabled)
        {
            FoundationObj.SetOptionsEnabled(enabled);
        }

        /// <summary>
        /// Broadcasts a change that may come from a worker thread: on the frame's thread, the
        /// foundation view and then every listener of the frame are told.
        /// </summary>
        public void BroadcastFormsMessage(Change change)
        {
            Dispatcher.Invoke(() =>
            {
                mFoundationView?.OnChange(change);
                mBroadCaster(change);
            });
        }
    }
}
