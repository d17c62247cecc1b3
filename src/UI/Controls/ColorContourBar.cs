using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXRARIX.Core.Units;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// The legend of a contoured result: a colour gradient from the lowest value (RangeStart) to the highest
    /// (RangeEnd) with the values written at its ends, optionally split into colour bands. Dragging the bar's ends
    /// narrows the shown range; the new gradient is sent through LinearGradientBrushChanged.
    /// </summary>
    public class ColorContourBar : FrameworkElement
    {
        private static readonly Color[] mColors = { Colors.Blue, Colors.Cyan, Colors.Lime, Colors.Yellow, Colors.Red };

        private double mMin, mMax;
        private string mTitle = "";
        private ETUnit mUnit;
        private Color mTextColor = Colors.Black;
        private int mBands;
        private int mDragging; // 0 none, 1 start, 2 end

        public ColorContourBar()
        {
            Height = 60;
            Width = 300;
        }

        /// <summary>Lowest value shown in full colour.</summary>
        public double RangeStart { get; private set; }

        /// <summary>Highest value shown in full colour.</summary>
        public double RangeEnd { get; private set; }

        /// <summary>Raised when the user changes the shown range.</summary>
        public event LinearGradientBrushChangedEventHandler LinearGradientBrushChanged;

        /// <summary>Orientation of the gradient (horizontal here).</summary>
        protected virtual bool Vertical => false;

        //----------------------------------------------------------------------------------------
        /// <summary>Shows the range min..max of a result titled title, in unit, written in textColor.</summary>
        public void SetData(double min, double max, string title, ETUnit unit, Color textColor)
        {
            mMin = Math.Min(min, max);
            mMax = Math.Max(min, max);
            RangeStart = mMin;
            RangeEnd = mMax;
            mTitle = title ?? "";
            mUnit = unit;
            mTextColor = textColor;
            InvalidateVisual();
        }

        /// <summary>Splits the gradient into this many colour bands (0 = smooth).</summary>
        public void SetColorBandSteps(int steps)
        {
            mBands = Math.Max(0, steps);
            InvalidateVisual();
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The gradient now shown, from RangeStart (offset 0) to RangeEnd (offset 1).</summary>
        public LinearGradientBrush CurrentBrush()
        {
            var brush = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = Vertical ? new Point(0, 1) : new Point(1, 0) };
            if (mBands > 1)
            {
                for (int i = 0; i < mBands; i++)
                {
                    Color c = ColorAt((i + 0.5) / mBands);
                    brush.GradientStops.Add(new GradientStop(c, (double)i / mBands));
                    brush.GradientStops.Add(new GradientStop(c, (double)(i + 1) / mBands));
                }
            }
            else
            {
                for (int i = 0; i < mColors.Length; i++) { brush.GradientStops.Add(new GradientStop(mColors[i], (double)i / (mColors.Length - 1))); }
            }
            return brush;
        }

        /// <summary>Colour of a position 0..1 along the smooth gradient.</summary>
        protected static Color ColorAt(double t)
        {
            t = Math.Max(0, Math.Min(1, t)) * (mColors.Length - 1);
            int i = Math.Min((int)t, mColors.Length - 2);
            double f = t - i;
            Color a = mColors[i], b = mColors[i + 1];
            return Color.FromRgb((byte)(a.R + (b.R - a.R) * f), (byte)(a.G + (b.G - a.G) * f), (byte)(a.B + (b.B - a.B) * f));
        }

        /// <summary>The colour the bar gives a value in the range start..end (banded when bands are set).</summary>
        public Color GetColorForValue(double value, double rangeEnd)
        {
            double start = RangeStart, end = rangeEnd;
            double t = end > start ? (value - start) / (end - start) : 0.5;
            t = Math.Max(0, Math.Min(1, t));
            if (mBands > 1) { t = (Math.Min((int)(t * mBands), mBands - 1) + 0.5) / mBands; }
            return ColorAt(t);
        }

        //----------------------------------------------------------------------------------------
        protected override void OnRender(DrawingContext dc)
        {
            Rect bar = Vertical ? new Rect(0, 20, Math.Min(20, ActualWidth), Math.Max(0, ActualHeight - 40)) : new Rect(0, 20, ActualWidth, Math.Min(20, Math.Max(0, ActualHeight - 40)));
            dc.DrawRectangle(CurrentBrush(), new Pen(Brushes.Black, 0.5), bar);
            var brush = new SolidColorBrush(mTextColor);
            double dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            var typeface = new Typeface("Arial");
            FormattedText Text(string s) => new FormattedText(s, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 11, brush, dpi);
            dc.DrawText(Text(mTitle), new Point(0, 0));
            dc.DrawText(Text(Unit.show(mUnit, RangeStart)), Vertical ? new Point(bar.Right + 4, bar.Top) : new Point(0, bar.Bottom + 2));
            FormattedText endText = Text(Unit.show(mUnit, RangeEnd));
            dc.DrawText(endText, Vertical ? new Point(bar.Right + 4, bar.Bottom - endText.Height) : new Point(Math.Max(0, bar.Right - endText.Width), bar.Bottom + 2));
        }

        //----------------------------------------------------------------------------------------
        private double Fraction(Point p)
        {
            double t = Vertical ? (ActualHeight > 40 ? (p.Y - 20) / (ActualHeight - 40) : 0) : (ActualWidth > 0 ? p.X / ActualWidth : 0);
            return Math.Max(0, Math.Min(1, t));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            double t = Fraction(e.GetPosition(this));
            mDragging = t < 0.5 ? 1 : 2;
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (mDragging == 0) { return; }
            double value = mMin + Fraction(e.GetPosition(this)) * (mMax - mMin);
            if (mDragging == 1) { RangeStart = Math.Min(value, RangeEnd); }
            else { RangeEnd = Math.Max(value, RangeStart); }
            InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (mDragging == 0) { return; }
            mDragging = 0;
            ReleaseMouseCapture();
            OnGradientChanged(new LinearGradientBrushChangedEventArgs(CurrentBrush()));
        }

        /// <summary>Sends the changed gradient to the listeners.</summary>
        protected virtual void OnGradientChanged(LinearGradientBrushChangedEventArgs e)
        {
            LinearGradientBrushChanged?.Invoke(this, e);
        }
    }
}
