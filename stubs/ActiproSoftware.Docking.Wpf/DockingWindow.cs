// Stand-in for the outside docking library (ActiproSoftware.Windows.Controls.Docking), written from its callers:
// the base of tool windows and documents.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// A window of a <see cref="DockSite"/>: a headered content control whose header is its Title.
    /// </summary>
    public abstract class DockingWindow : Expander
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(DockingWindow),
                new PropertyMetadata(null, (d, e) => ((DockingWindow)d).Header = e.NewValue));

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(nameof(State), typeof(DockingWindowState), typeof(DockingWindow),
                new PropertyMetadata(DockingWindowState.Docked));

        /// <summary>
        /// The window's title, shown in its header.
        /// </summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Where the window is now.
        /// </summary>
        public DockingWindowState State
        {
            get => (DockingWindowState)GetValue(StateProperty);
            protected set => SetValue(StateProperty, value);
        }

        /// <summary>
        /// The dock site the window sits in: its nearest <see cref="DockSite"/> ancestor.
        /// </summary>
        public DockSite DockSite
        {
            get
            {
                DependencyObject parent = this;
                while (parent != null && !(parent is DockSite))
                {
                    DependencyObject next = parent is Visual ? VisualTreeHelper.GetParent(parent) : null;
                    parent = next ?? LogicalTreeHelper.GetParent(parent);
                }
                return parent as DockSite;
            }
        }

        /// <summary>
        /// The host holding the window (this stand-in has no floating hosts, so it is always the
        /// site's primary host).
        /// </summary>
        public DockHost DockHost => DockSite?.PrimaryDockHost;

        /// <summary>
        /// Brings the window forward: opens it and gives it the keyboard focus.
        /// </summary>
        public void Activate()
        {
            IsExpanded = true;
            Focus();
        }
    }
}
