using System.Linq;
using System.Windows;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Gives a new dialog an owner, so it opens centred on, and stays above, the program's window.
    /// </summary>
    public static class WindowOwner
    {
        /// <summary>
        /// Sets the owner to the application's active window (or else its main window) when there
        /// is one other than the dialog itself.
        /// </summary>
        public static void TrySetOwner(Window window)
        {
            var app = Application.Current;
            if (window == null || app == null)
                return;
            var owner = app.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w != window) ?? app.MainWindow;
            if (owner != null && owner != window && owner.IsLoaded)
                window.Owner = owner;
        }
    }
}
