using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// How the program's windows are rendered: with the graphics card or in software. The choice is kept in the
    /// user's settings (SimpleRegistry) and applied to the main window at start.
    /// </summary>
    public static class GraphicsCardSettings
    {
        private const string mSoftwareKey = "GraphicsSoftwareRendering";
        private static readonly Utilities.SimpleRegistry mRegistry = new Utilities.SimpleRegistry(@"Software\IXRARIX\Graphics", Utilities.SimpleRegistry.Base.HKCU);

        /// <summary>True when the windows are drawn without the graphics card.</summary>
        public static bool SoftwareRendering
        {
            get => mRegistry.GetString(mSoftwareKey) == "1";
            set => mRegistry.SetString(mSoftwareKey, value ? "1" : "0");
        }

        /// <summary>Applies the saved rendering choice to a window (and, once it has a handle, its render target).</summary>
        public static void InitializeSettings(Window window)
        {
            if (window == null) { return; }
            RenderOptions.ProcessRenderMode = SoftwareRendering ? RenderMode.SoftwareOnly : RenderMode.Default;
            window.SourceInitialized += (s, e) => Apply(window);
            Apply(window);
        }

        private static void Apply(Window window)
        {
            if (PresentationSource.FromVisual(window) is HwndSource source && source.CompositionTarget != null)
            {
                source.CompositionTarget.RenderMode = SoftwareRendering ? RenderMode.SoftwareOnly : RenderMode.Default;
            }
        }

        /// <summary>Asks the user whether to draw with the graphics card and applies the answer to the program's windows.</summary>
        public static void ShowSettingsDialog(Window owner)
        {
            string text = SoftwareRendering
                ? "Graphics are drawn in software. Use the graphics card instead?"
                : "Graphics are drawn with the graphics card. Draw in software instead (slower, but avoids graphics card problems)?";
            var answer = owner != null
                ? MessageBox.Show(owner, text, "Graphics Settings", MessageBoxButton.YesNo, MessageBoxImage.Question)
                : MessageBox.Show(text, "Graphics Settings", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (answer != MessageBoxResult.Yes) { return; }
            SoftwareRendering = !SoftwareRendering;
            if (Application.Current != null)
            {
                foreach (Window w in Application.Current.Windows) { InitializeSettings(w); }
            }
        }
    }
}
