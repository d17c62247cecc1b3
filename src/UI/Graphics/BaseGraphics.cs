using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.DirectX.Controls;
using Ab3d.Utilities;
using IXRARIX.Data.Preferences;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// Base of the 3-D graphic views. Holds what all views share: the active kind of view, the world size of a
    /// pixel (the current zoom) and the event raised when graphic preferences change; and gives the text canvas
    /// and the renderer view of the concrete view to the visuals.
    /// </summary>
    public abstract class BaseGraphics : UserControl
    {
        /// <summary>The kind of view now active in the program.</summary>
        public static GraphicMode mActiveGraphicView = GraphicMode.Model;

        /// <summary>World size of one pixel of the active view.</summary>
        protected static double mPixelSize = 1.0;

        /// <summary>The graphic view now shown (the last one loaded or activated).</summary>
        private static BaseGraphics mActiveGraphics;

        /// <summary>Raised when graphic preferences (colours, sizes) have changed.</summary>
        public static event EventHandler PreferencesChangedEvent;

        //----------------------------------------------------------------------------------------
        protected BaseGraphics()
        {
            Loaded += (s, e) => mActiveGraphics = this;
        }

        /// <summary>The kind of view now active.</summary>
        public static GraphicMode ActiveViewType => mActiveGraphicView;

        /// <summary>The name of the active kind of view, as shown to the user.</summary>
        public static string ActiveViewName => mActiveGraphicView.ToString();

        /// <summary>World size of one pixel of the active view.</summary>
        public static double PixelSize => mPixelSize;

        /// <summary>The graphic view now shown.</summary>
        public static BaseGraphics GraphicsViewport => mActiveGraphics;

        /// <summary>The lines updater of the renderer.</summary>
        protected LinesUpdater LinesUpdater => LinesUpdater.Instance;

        /// <summary>The canvas that draws the view's labels.</summary>
        public abstract TextCanvas TextDrawingCanvas { get; }

        /// <summary>The renderer view that hosts the 3-D viewport.</summary>
        public abstract DXViewportView DXViewportView { get; }

        /// <summary>Size in world units that a text takes in the view.</summary>
        public abstract Size MeasureGraphicText(string theText);

        //----------------------------------------------------------------------------------------
        /// <summary>Tells every view and visual that graphic preferences have changed.</summary>
        public static void RaisePreferencesChanged()
        {
            PreferencesChangedEvent?.Invoke(null, EventArgs.Empty);
            mActiveGraphics?.OnPreferencesChanged(EventArgs.Empty);
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Called on the active view when graphic preferences have changed.</summary>
        protected virtual void OnPreferencesChanged(EventArgs args)
        {
            InvalidateVisual();
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Sets the font of the view's labels from a font preference.</summary>
        protected void InitializeTextCanvas(TextCanvas canvas, FontPreference font)
        {
            if (canvas == null || font == null) { return; }
            System.Drawing.Font f = font.FontValue;
            TextCanvas.ff = new FontFamily(f.FontFamily.Name);
            TextCanvas.FontSize = f.SizeInPoints * 96.0 / 72.0;
            TextCanvas.fs = f.Italic ? FontStyles.Italic : FontStyles.Normal;
            TextCanvas.fw = f.Bold ? FontWeights.Bold : FontWeights.Normal;
            TextCanvas.fst = FontStretches.Normal;
            canvas.InvalidateVisual();
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The point of the text canvas at which a world point is drawn.</summary>
        public Point GetTextCanvasPoint(Point3D point)
        {
            return TextDrawingCanvas != null ? TextDrawingCanvas.WorldToCanvas(point) : new Point(double.NaN, double.NaN);
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Shows the graphics card settings and applies what the user chooses.</summary>
        protected void ShowGraphicSettingsDialog()
        {
            GraphicsCardSettings.ShowSettingsDialog(Window.GetWindow(this));
        }
    }
}
