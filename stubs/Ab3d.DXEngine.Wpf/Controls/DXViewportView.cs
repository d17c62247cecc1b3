// Stand-in for the outside DirectX view (Ab3d.DirectX.Controls.DXViewportView), written from its callers. It wraps
// the WPF Viewport3D given as its child and lets WPF draw it: there is no DirectX device, so DXScene stays null
// (as the real view has when it falls back to WPF rendering), SceneRendered is raised after each WPF frame and
// RenderToBitmap renders the child through RenderTargetBitmap.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ab3d.DirectX.Controls
{
    /// <summary>Host of the 3D viewport (its content) that renders it.</summary>
    public class DXViewportView : Decorator, IDisposable
    {
        private bool mDisposed;
        private bool mNeedsUpdate = true;

        /// <summary>The DirectX scene; null because this stand-in renders through WPF.</summary>
        public DXScene DXScene { get; private set; }

        /// <summary>When false the scene is updated only when Update is called.</summary>
        public bool IsAutomaticallyUpdatingDXScene { get; set; } = true;

        /// <summary>Raised after a frame of the viewport has been drawn.</summary>
        public event EventHandler SceneRendered;

        public DXViewportView()
        {
            Loaded += (s, e) => CompositionTarget.Rendering += OnRendering;
            Unloaded += (s, e) => CompositionTarget.Rendering -= OnRendering;
        }

        /// <summary>The hosted viewport.</summary>
        public Viewport3D Viewport3D => Child as Viewport3D;

        private void OnRendering(object sender, EventArgs e)
        {
            if (mDisposed) { return; }
            if (IsAutomaticallyUpdatingDXScene || mNeedsUpdate)
            {
                mNeedsUpdate = false;
                SceneRendered?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Asks for the scene to be drawn again with the current 3D objects.</summary>
        public void Update()
        {
            mNeedsUpdate = true;
            Child?.InvalidateVisual();
        }

        /// <summary>
        /// Renders the viewport into a bitmap of the given size (the view's own size when width/height are not
        /// positive) at the given dpi. The anti-aliasing level is WPF's own.
        /// </summary>
        public BitmapSource RenderToBitmap(int width, int height, int preferedMultisampleCount, double dpiX, double dpiY)
        {
            UIElement child = Child;
            if (child == null) { return null; }
            if (dpiX <= 0) { dpiX = 96; }
            if (dpiY <= 0) { dpiY = 96; }
            double w = width > 0 ? width : ActualWidth;
            double h = height > 0 ? height : ActualHeight;
            int pixelWidth = (int)Math.Ceiling(w * dpiX / 96);
            int pixelHeight = (int)Math.Ceiling(h * dpiY / 96);
            if (pixelWidth <= 0 || pixelHeight <= 0) { return null; }
            var bitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, dpiX, dpiY, PixelFormats.Pbgra32);
            var visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                // Stretch the view to the wanted size.
                dc.DrawRectangle(new VisualBrush(child) { Stretch = Stretch.Fill }, null, new Rect(0, 0, w, h));
            }
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        public void Dispose()
        {
            if (mDisposed) { return; }
            mDisposed = true;
            CompositionTarget.Rendering -= OnRendering;
            DXScene = null;
        }
    }
}
