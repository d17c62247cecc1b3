// Stand-in for the outside docking library (ActiproSoftware.Windows.Controls.Docking), written from its callers:
// the arguments of the dock site's window events.
using System;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// Names the docking window an event is about.
    /// </summary>
    public class DockingWindowEventArgs : EventArgs
    {
        public DockingWindowEventArgs(DockingWindow window)
        {
            Window = window;
        }

        /// <summary>
        /// The window the event is about.
        /// </summary>
        public DockingWindow Window { get; }
    }
}
