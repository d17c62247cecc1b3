using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// The legend of design checks: unity 0 to 1 from green through yellow to red, with the brushes of failed,
    /// warning and unchecked objects.
    /// </summary>
    public class DesignContourBar : FrameworkElement
    {
        /// <summary>The gradient stops by unity (offset = unity ratio).</summary>
        public static IReadOnlyList<GradientStop> CurrentStops { get; } = new List<GradientStop>
        {
            new GradientStop(Colors.Blue, 0.0),
            new GradientStop(Colors.Green, 0.5),
            new GradientStop(Colors.Yellow, 0.85),
            new GradientStop(Colors.Orange, 1.0)
        };

        /// <summary>Brush of objects that fail their checks.</summary>
        public static Brush FailedBrush { get; } = Brushes.Red;

        /// <summary>Brush of objects with design warnings.</summary>
        public static Brush WarningBrush { get; } = Brushes.Magenta;

        /// <summary>Brush of objects without results.</summary>
        public static Brush NoResultsBrush { get; } = Brushes.Gray;

        /// <summary>Raised when the gradient changes.</summary>
        public event LinearGradientBrushChangedEventHandler LinearGradientBrushChanged;

        public DesignContourBar()
        {
            Width = 300;
            Height = 50;
        }

        /// <summary>The gradient of the bar (unity 0 at the left, 1 at the right).</summary>
        public LinearGradientBrush CurrentGradientBrush()
        {
            var brush = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(1, 0) };
            foreach (GradientStop s in CurrentStops) { brush.GradientStops.Add(new GradientStop(s.Color, s.Offset)); }
            return brush;
        }

        protected override void OnRender(DrawingContext dc)
        {
            double width = ActualWidth;
            dc.DrawRectangle(CurrentGradientBrush(), new Pen(Brushes.Black, 0.5), new Rect(0, 0, width * 0.7, 20));
            double dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            var typeface = new Typeface("Arial");
            dc.DrawText(new FormattedText("0", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 11, Brushes.Black, dpi), new Point(0, 22));
            dc.DrawText(new FormattedText("1.0", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 11, Brushes.Black, dpi), new Point(width * 0.7 - 16, 22));
            dc.DrawRectangle(FailedBrush, null, new Rect(width * 0.72, 0, width * 0.09, 20));
            dc.DrawRectangle(WarningBrush, null, new Rect(width * 0.81, 0, width * 0.09, 20));
            dc.DrawRectangle(NoResultsBrush, null, new Rect(width * 0.90, 0, width * 0.09, 20));
        }
    }
}
