using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXRARIX.Design.Members.Concrete.Column;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// Draws the axial-moment interaction checks of a concrete column as an image for reports: each
    /// check's demand is a point (resultant moment across, axial force up) coloured by its unity,
    /// green when it passes and red when it fails. Handed to the report layer at start-up through
    /// ConcreteColumnInteraction.SetPlotter.
    /// </summary>
    public static class PlotInteraction
    {
        const double kMargin = 36;
        const double kDot = 4;

        /// <summary>
        /// The image of the checks, <paramref name="width"/> by <paramref name="height"/> pixels;
        /// null when there are no checks.
        /// </summary>
        public static BitmapSource Plot(IReadOnlyList<InteractionCheckResult> checks, int width, int height)
        {
            if (checks == null || checks.Count == 0 || width <= 2 * kMargin || height <= 2 * kMargin)
                return null;

            List<(double M, double P, bool Fails)> points = checks
                .Select(c => (Math.Sqrt(c.Demand.Mz * c.Demand.Mz + c.Demand.My * c.Demand.My), c.Demand.P, c.Unity.Ratio > 1.0))
                .ToList();
            double maxM = Math.Max(points.Max(p => p.M), 1e-9);
            double maxP = Math.Max(points.Max(p => Math.Abs(p.P)), 1e-9);

            // Moments are never negative; the axial force may be either sign, so its axis is centred.
            double plotWidth = width - 2 * kMargin;
            double plotHeight = height - 2 * kMargin;
            Point origin = new Point(kMargin, kMargin + plotHeight / 2);
            Func<double, double, Point> toScreen = (m, p) => new Point(origin.X + m / maxM * plotWidth, origin.Y - p / maxP * plotHeight / 2);

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));
                Pen axis = new Pen(Brushes.Black, 1);
                dc.DrawLine(axis, new Point(kMargin, kMargin), new Point(kMargin, height - kMargin));
                dc.DrawLine(axis, origin, new Point(width - kMargin, origin.Y));
                Label(dc, "P", new Point(4, kMargin - 16));
                Label(dc, "M", new Point(width - kMargin + 4, origin.Y - 8));
                Label(dc, maxP.ToString("G4", CultureInfo.CurrentCulture), new Point(kMargin + 4, kMargin - 16));
                Label(dc, maxM.ToString("G4", CultureInfo.CurrentCulture), new Point(width - kMargin - 40, origin.Y + 4));
                foreach ((double M, double P, bool Fails) point in points)
                    dc.DrawEllipse(point.Fails ? Brushes.Red : Brushes.Green, null, toScreen(point.M, point.P), kDot, kDot);
            }

            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        static void Label(DrawingContext dc, string text, Point at)
        {
            FormattedText formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, Brushes.Black, 1.0);
            dc.DrawText(formatted, at);
        }
    }
}
