// Stand-in for the outside docking library (ActiproSoftware.Windows.Controls.Docking), written from its callers:
// the host that holds docked windows.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// The host of a dock site's docked windows. This stand-in has no floating windows, so every
    /// tool window lives in its site's one primary host and <see cref="DockSite.FloatingDockHosts"/>
    /// stays empty.
    /// </summary>
    public class DockHost : Decorator
    {
        public DockHost(DockSite site)
        {
            DockSite = site;
        }

        /// <summary>
        /// The dock site the host belongs to.
        /// </summary>
        public DockSite DockSite { get; }
    }
}
