using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// The fly-by tip of the graphic views: a balloon (rounded box with a pointer at its top-left corner) around its
    /// child text, placed beside the mouse and remembering the object it describes, so that a sticky note can be
    /// made from it.
    /// </summary>
    public class BalloonDecorator : Decorator
    {
        /// <summary>
        /// Room left around the child for the outline, and the pointer's size.
        /// </summary>
        private const double cPadding = 6.0;
        private const double cPointer = 8.0;

        private static readonly Brush smFill;
        private static readonly Pen smOutline;

        static BalloonDecorator()
        {
            var fill = new SolidColorBrush(Color.FromRgb(255, 255, 225));
            fill.Freeze();
            smFill = fill;
            var outline = new Pen(Brushes.DimGray, 1.0);
            outline.Freeze();
            smOutline = outline;
        }

        public BalloonDecorator()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            IsHitTestVisible = false;
        }

        /// <summary>
        /// The object the tip describes (null when none).
        /// </summary>
        public IBaseData DataObject { get; set; }

        /// <summary>
        /// Places the balloon's pointer at the mouse position (in the coordinates of the panel holding the balloon).
        /// </summary>
        public void MoveToMouse(Point position)
        {
            Margin = new Thickness(position.X, position.Y, 0, 0);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            double extra = 2 * cPadding;
            Size inner = new Size(System.Math.Max(0, constraint.Width - extra - cPointer), System.Math.Max(0, constraint.Height - extra - cPointer));
            Size child = new Size();
            if (Child != null)
            {
                Child.Measure(inner);
                child = Child.DesiredSize;
            }
            return new Size(child.Width + extra + cPointer, child.Height + extra + cPointer);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Child?.Arrange(new Rect(cPointer + cPadding, cPointer + cPadding,
                                    System.Math.Max(0, arrangeSize.Width - cPointer - 2 * cPadding),
                                    System.Math.Max(0, arrangeSize.Height - cPointer - 2 * cPadding)));
            return arrangeSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect box = new Rect(cPointer, cPointer, System.Math.Max(0, ActualWidth - cPointer), System.Math.Max(0, ActualHeight - cPointer));
            var balloon = new StreamGeometry();
            using (StreamGeometryContext context = balloon.Open())
            {
                // The pointer runs from the box's top edge to the mouse point at (0, 0) and back to its left edge.
                context.BeginFigure(new Point(0, 0), true, true);
                context.LineTo(new Point(box.Left + 2 * cPointer, box.Top), true, false);
                context.LineTo(new Point(box.Right, box.Top), true, false);
                context.LineTo(new Point(box.Right, box.Bottom), true, false);
                context.LineTo(new Point(box.Left, box.Bottom), true, false);
                context.LineTo(new Point(box.Left, box.Top + 2 * cPointer), true, false);
            }
            balloon.Freeze();
            drawingContext.DrawGeometry(smFill, smOutline, balloon);
        }
    }
}
