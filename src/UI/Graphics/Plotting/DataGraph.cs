/*
 * Draws up to two x–y curves, blue and red, in one shared plot area with combined titles and axis
 * labels, both scaled to a common range. UpdateGraph only stores the arrays and labels and
 * invalidates the element; OnRender does all the drawing from that stored state on the next render
 * pass.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace IXRARIX.UI.Graphics.Plotting
{
    /// <summary>
    /// A simple x–y line graph with a title and axis labels, and optionally a second curve with its own labels
    /// (e.g. a spectrum and its generated copy).
    /// </summary>
    public class DataGraph : FrameworkElement
    {
        /// <summary>
        /// The second-curve fields stay null when no second curve is given, and a null curve is
        /// neither drawn nor labelled.
        /// </summary>
        private double[] mX1, mY1, mX2, mY2;
        private string mTitle = "", mXLabel = "", mYLabel = "", mTitle2, mXLabel2, mYLabel2;
        private bool mLogScale;

        public DataGraph()
        {
            MinHeight = 150;
            MinWidth = 200;
        }

        /// <summary>Shows a curve (x, y) with its title and axis labels, and optionally a second one.</summary>
        public void UpdateGraph(double[] x, double[] y, string title, string xLabel, string yLabel, bool logScale,
            double[] x2 = null, double[] y2 = null, string title2 = null, string xLabel2 = null, string yLabel2 = null)
        {
            mX1 = x; mY1 = y; mTitle = title ?? ""; mXLabel = xLabel ?? ""; mYLabel = yLabel ?? ""; mLogScale = logScale;
            mX2 = x2; mY2 = y2; mTitle2 = title2; mXLabel2 = xLabel2; mYLabel2 = yLabel2;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Brushes.White, new Pen(Brushes.Gray, 1), new Rect(0, 0, ActualWidth, ActualHeight));
            // The margins are 50 left, 25 top, 10 right and 30 bottom. Math.Max keeps each size at
            // least 1, so the area never gets a negative size.
            Rect plot = new Rect(50, 25, Math.Max(1, ActualWidth - 60), Math.Max(1, ActualHeight - 55));
            double dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            var typeface = new Typeface("Arial");
            FormattedText Text(string s) => new FormattedText(s, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 11, Brushes.Black, dpi);
            // The second title and labels are appended after a slash only when they are given.
            string title = mTitle2 != null ? mTitle + " / " + mTitle2 : mTitle;
            dc.DrawText(Text(title), new Point(plot.Left, 4));
            dc.DrawText(Text(mXLabel2 != null ? mXLabel + " / " + mXLabel2 : mXLabel), new Point(plot.Left, plot.Bottom + 12));
            // Rotating by -90° about (12, plot.Bottom) makes the y label read upward from the
            // plot's bottom.
            dc.PushTransform(new RotateTransform(-90, 12, plot.Bottom));
            dc.DrawText(Text(mYLabel2 != null ? mYLabel + " / " + mYLabel2 : mYLabel), new Point(12, plot.Bottom));
            dc.Pop();
            dc.DrawRectangle(null, new Pen(Brushes.Black, 1), plot);
            // Both curves share one range. With log scale, x values of zero or less are dropped
            // because their logarithm is undefined.
            var xs = (mX1 ?? new double[0]).Concat(mX2 ?? new double[0]).Where(v => !mLogScale || v > 0).ToList();
            var ys = (mY1 ?? new double[0]).Concat(mY2 ?? new double[0]).ToList();
            if (xs.Count == 0 || ys.Count == 0) { return; }
            double X(double v) => mLogScale ? Math.Log10(v) : v;
            // The y range always includes zero, so values from 2 to 8 give a range of 0 to 8. When
            // all values are equal, the range is widened by 1.
            double xMin = xs.Min(X), xMax = xs.Max(X), yMin = Math.Min(0, ys.Min()), yMax = Math.Max(0, ys.Max());
            if (xMax <= xMin) { xMax = xMin + 1; }
            if (yMax <= yMin) { yMax = yMin + 1; }
            // For example, with log scale and x from 1 to 1000, xMin is 0 and xMax is 3, so x =
            // 100 lands two thirds of the way across.
            Point ToScreen(double x, double y) => new Point(plot.Left + (X(x) - xMin) / (xMax - xMin) * plot.Width, plot.Bottom - (y - yMin) / (yMax - yMin) * plot.Height);
            void Curve(double[] x, double[] y, Brush brush)
            {
                if (x == null || y == null) { return; }
                var pen = new Pen(brush, 1.5);
                // Only points present in both arrays are drawn. With log scale, a segment is
                // skipped if either end has x ≤ 0.
                int n = Math.Min(x.Length, y.Length);
                for (int i = 1; i < n; i++)
                {
                    if (mLogScale && (x[i - 1] <= 0 || x[i] <= 0)) { continue; }
                    dc.DrawLine(pen, ToScreen(x[i - 1], y[i - 1]), ToScreen(x[i], y[i]));
                }
            }
            Curve(mX1, mY1, Brushes.Blue);
            Curve(mX2, mY2, Brushes.Red);
            dc.DrawText(Text(yMax.ToString("G4")), new Point(2, plot.Top));
            dc.DrawText(Text(yMin.ToString("G4")), new Point(2, plot.Bottom - 12));
        }
    }
}
