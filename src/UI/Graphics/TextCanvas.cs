using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// A transparent canvas over the 3-D view that draws the visuals' labels: each GraphicText at the screen point
    /// of its model point, turned along its direction and kept readable (never upside down).
    /// </summary>
    public class TextCanvas : Canvas
    {
        /// <summary>Font of the labels.</summary>
        public static FontFamily ff = new FontFamily("Arial");
        public static double FontSize = 12;
        public static FontStyle fs = FontStyles.Normal;
        public static FontStretch fst = FontStretches.Normal;
        public static FontWeight fw = FontWeights.Normal;

        private Viewport3DVisual mViewport;
        private List<GraphicText> mTexts = new List<GraphicText>();

        public TextCanvas()
        {
            IsHitTestVisible = false;
            Background = null;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The 3-D viewport whose camera places the labels.</summary>
        public void SetViewport(Viewport3DVisual viewport)
        {
            mViewport = viewport;
            InvalidateVisual();
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Shows these labels (in place of the ones shown before).</summary>
        public void UpdateText(List<GraphicText> texts)
        {
            mTexts = texts ?? new List<GraphicText>();
            InvalidateVisual();
        }

        //----------------------------------------------------------------------------------------
        public void ClearAllText()
        {
            mTexts = new List<GraphicText>();
            InvalidateVisual();
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Size in pixels of a text (its lines one under the other) in the label font.</summary>
        public Size MeasureText(string text)
        {
            FormattedText ft = Format(text ?? "");
            return new Size(ft.WidthIncludingTrailingWhitespace, ft.Height);
        }

        private FormattedText Format(string text)
        {
            double dpi = 1.0;
            try { dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip; } catch (InvalidOperationException) { }
            return new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(ff, fs, fw, fst), FontSize, Foreground, dpi);
        }

        /// <summary>Colour of the labels.</summary>
        public Brush Foreground { get; set; } = Brushes.Black;

        //----------------------------------------------------------------------------------------
        /// <summary>The point of this canvas at which a world point is drawn (NaN when the view has no camera).</summary>
        public Point WorldToCanvas(Point3D point)
        {
            Matrix3D m = GraphicsMathUtils.TryWorldToViewportTransform(mViewport, out bool ok);
            if (!ok) { return new Point(double.NaN, double.NaN); }
            Point3D p = m.Transform(point);
            return new Point(p.X, p.Y);
        }

        //----------------------------------------------------------------------------------------
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            Matrix3D m = GraphicsMathUtils.TryWorldToViewportTransform(mViewport, out bool ok);
            if (!ok) { return; }
            foreach (GraphicText text in mTexts)
            {
                if (text?.Paragraph == null || text.Paragraph.Length == 0) { continue; }
                Point3D at = m.Transform(text.Location3D);
                if (double.IsNaN(at.X) || double.IsNaN(at.Y)) { continue; }
                double angle = 0;
                var direction = text.AbsoluteDirection ?? text.Vector;
                if (direction != null)
                {
                    Point3D to = m.Transform(text.Location3D + new Vector3D(direction.X, direction.Y, direction.Z));
                    double dx = to.X - at.X, dy = to.Y - at.Y;
                    if (Math.Abs(dx) > 1e-6 || Math.Abs(dy) > 1e-6)
                    {
                        angle = Math.Atan2(dy, dx) * 180 / Math.PI;
                        // Keep the text readable unless its direction is absolute.
                        if (text.AbsoluteDirection == null && (angle > 90 || angle < -90)) { angle += 180; }
                    }
                }
                FormattedText ft = Format(string.Join(Environment.NewLine, text.Paragraph));
                // LineSpacing (world units) keeps the text that far off its point, e.g. clear of a member.
                double gap = text.LineSpacing > 0 && BaseGraphics.PixelSize > 0 ? text.LineSpacing / BaseGraphics.PixelSize : 0;
                double x = at.X + text.PixelOffset.X;
                double y = at.Y + text.PixelOffset.Y;
                dc.PushTransform(new RotateTransform(angle, x, y));
                // Centred on its point, lines stacked above it.
                dc.DrawText(ft, new Point(x - ft.Width / 2, y - ft.Height - gap));
                dc.Pop();
            }
        }
    }
}
