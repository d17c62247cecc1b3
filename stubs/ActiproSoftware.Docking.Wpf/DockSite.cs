// Stand-in for the outside docking library (ActiproSoftware.Windows.Controls.Docking), written from its callers:
// the panel that holds the tool windows and documents.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// The docking panel: tool windows are docked at the side DockPanel.Dock gives them and the
    /// last child (the document) fills the rest. Tool windows may sit directly in it or in nested
    /// panels.
    /// </summary>
    public class DockSite : DockPanel
    {
        readonly ReadOnlyCollection<DockHost> mFloatingDockHosts = new ReadOnlyCollection<DockHost>(new List<DockHost>());

        public DockSite()
        {
            PrimaryDockHost = new DockHost(this);
        }

        /// <summary>
        /// Raised when an auto-hidden tool window is shown over the documents. This stand-in has
        /// no auto-hide popups (an auto-hidden window is docked again when it is opened), so it is
        /// never raised.
        /// </summary>
        public event EventHandler<DockingWindowEventArgs> WindowAutoHidePopupOpened;

        /// <summary>
        /// The host holding every docked window.
        /// </summary>
        public DockHost PrimaryDockHost { get; }

        /// <summary>
        /// The hosts of floating windows: always empty, since windows cannot float here.
        /// </summary>
        public ReadOnlyCollection<DockHost> FloatingDockHosts => mFloatingDockHosts;

        /// <summary>
        /// Kept for the callers; there is no dragging of windows in this stand-in.
        /// </summary>
        public bool UseDragFloatPreviews { get; set; }

        /// <summary>
        /// The documents of the site, in the order of the tree.
        /// </summary>
        public IList<DocumentWindow> Documents => DockingWindows.OfType<DocumentWindow>().ToList();

        /// <summary>
        /// The tool windows of the site, in the order of the tree.
        /// </summary>
        public IList<ToolWindow> ToolWindows => DockingWindows.OfType<ToolWindow>().ToList();

        /// <summary>
        /// Every docking window in the site's logical tree.
        /// </summary>
        IEnumerable<DockingWindow> DockingWindows => Descendants(this).OfType<DockingWindow>();

        static IEnumerable<DependencyObject> Descendants(DependencyObject parent)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is DependencyObject d)
                {
                    yield return d;
                    // A docking window's content is the program's own view; its windows are not ours.
                    if (!(d is DockingWindow))
                        foreach (DependencyObject below in Descendants(d))
                            yield return below;
                }
            }
        }
    }
}
