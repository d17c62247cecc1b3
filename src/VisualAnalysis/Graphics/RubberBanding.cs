using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;

namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// Shows rubber-band feedback while the user drags a line, a screen box, a screen circle or a
    /// polygon, using 2D shapes on the given canvas; line and polygon vertices are kept as 3D
    /// points and projected to the canvas on each update.
    /// </summary>
    public class RubberBanding : ModelVisual3D
    {
        /// <summary>
        /// Holds the anchor and the current end while a line is dragged; every line member reads
        /// indices 0 and 1, so it needs two points from StartDraggingLine onward.
        /// </summary>
        private List<Point3D> m3DMouseLine;
        private Point mScreenBoxStartPoint;
        private Point mScreenCircleCenter;
        /// <summary>
        /// Fixed polygon vertices followed by one trailing vertex that tracks the mouse; the list
        /// is empty whenever no polygon is being drawn.
        /// </summary>
        private List<Point3D> m3DPolygonLines;

        private Polyline m2DPolyLine;
        private Polygon m2DPolygon;
        private Line m2DLine;
        private Rectangle m2DBoxOutline;
        private Ellipse m2DCircle;

        /// <summary>
        /// Each shape is added to the canvas once, starts collapsed, and is positioned through its
        /// Margin, which relies on the Left and Top alignments set here.
        /// </summary>
        public RubberBanding(Canvas canvas)
        {
            m3DMouseLine = new List<Point3D>();

            m2DBoxOutline = new Rectangle();
            m2DBoxOutline.Stroke = Brushes.Green;
            m2DBoxOutline.StrokeThickness = 3;
            m2DBoxOutline.Visibility = Visibility.Collapsed;
            m2DBoxOutline.HorizontalAlignment = HorizontalAlignment.Left;
            m2DBoxOutline.VerticalAlignment = VerticalAlignment.Top;
            canvas.Children.Add(m2DBoxOutline);

            m2DCircle = new Ellipse();
            m2DCircle.Stroke = Brushes.Green;
            m2DCircle.StrokeThickness = 3;
            m2DCircle.Visibility = Visibility.Collapsed;
            m2DCircle.HorizontalAlignment = HorizontalAlignment.Left;
            m2DCircle.VerticalAlignment = VerticalAlignment.Center;
            canvas.Children.Add(m2DCircle);

            m2DPolyLine = new Polyline();
            m2DPolyLine.Stroke = Brushes.Green;
            m2DPolyLine.StrokeThickness = 3;
            m2DPolyLine.Visibility = Visibility.Collapsed;
            m2DPolyLine.HorizontalAlignment = HorizontalAlignment.Left;
            m2DPolyLine.VerticalAlignment = VerticalAlignment.Top;
            canvas.Children.Add(m2DPolyLine);

            m2DPolygon = new Polygon();
            m2DPolygon.Opacity = 0.8;
            m2DPolygon.StrokeThickness = 3;
            m2DPolygon.Visibility = Visibility.Collapsed;
            m2DPolygon.HorizontalAlignment = HorizontalAlignment.Left;
            m2DPolygon.VerticalAlignment = VerticalAlignment.Top;
            m2DPolygon.Fill = Brushes.LightGreen;
            canvas.Children.Add(m2DPolygon);

            m2DLine = new Line();
            m2DLine.Stroke = Brushes.Green;
            m2DLine.StrokeThickness = 3;
            m2DLine.Visibility = Visibility.Collapsed;
            m2DLine.HorizontalAlignment = HorizontalAlignment.Left;
            m2DLine.VerticalAlignment = VerticalAlignment.Top;
            canvas.Children.Add(m2DLine);

            m3DPolygonLines = new List<Point3D>();
        }

        public void StartDraggingLine(Point3D startPoint)
        {
            // Both entries start at the same point, so the line exists with zero length and
            // DragLineTo can always replace index 1.
            m3DMouseLine.Clear();
            m3DMouseLine.Add(startPoint);
            m3DMouseLine.Add(startPoint);
            m2DLine.Visibility = Visibility.Visible;
        }

        public void DragLineTo(Point3D endPoint)
        {
            // Requires a prior StartDraggingLine; if the list holds fewer than two points,
            // RemoveAt(1) throws.
            m3DMouseLine.RemoveAt(1);
            m3DMouseLine.Add(endPoint);
            UpdateLine();
        }

        void UpdateLine()
        {
            // Both ends are projected again on each call, so the 2D line follows the 3D points
            // through the graphic controller's canvas mapping.
            Point lineStart = ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.GraphicController.GetTextCanvasPoint(m3DMouseLine[0]);
            Point lineEnd = ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.GraphicController.GetTextCanvasPoint(m3DMouseLine[1]);

            m2DLine.X1 = lineStart.X;
            m2DLine.X2 = lineEnd.X;
            m2DLine.Y1 = lineStart.Y;
            m2DLine.Y2 = lineEnd.Y;
        }

        /// <summary>
        /// Hides every shape and empties both point lists, which is what makes DraggingAnything
        /// false again.
        /// </summary>
        public void EndRubberBanding()
        {
            m3DMouseLine.Clear();
            m2DBoxOutline.Visibility = Visibility.Collapsed;
            m2DCircle.Visibility = Visibility.Collapsed;
            m2DLine.Visibility = Visibility.Collapsed;
            m2DPolyLine.Visibility = Visibility.Collapsed;
            m2DPolygon.Visibility = Visibility.Collapsed;
            m3DPolygonLines.Clear();
        }

        public bool DraggingAnything
        {
            get { return DraggingLine || DraggingPolygon || DraggingScreenBox || DraggingScreenCircle; }
        }

        public bool DraggingLine
        {
            // Unlike the other Dragging flags, this reads IsVisible, which in WPF is also false
            // while the canvas itself is not shown.
            get { return m2DLine.IsVisible; }
        }

        public IXRARIX.Core.Geometry.Line3D CurrentDraggingLine
        {
            // Copies the two WPF points into the core geometry types; this reads indices 0 and 1,
            // so it throws once EndRubberBanding has cleared the list.
            get { return new IXRARIX.Core.Geometry.Line3D(new IXRARIX.Core.Geometry.Point3D(m3DMouseLine[0].X,m3DMouseLine[0].Y,m3DMouseLine[0].Z),
                                                      new IXRARIX.Core.Geometry.Point3D(m3DMouseLine[1].X, m3DMouseLine[1].Y, m3DMouseLine[1].Z));
                              
            }
        }

        public void StartDraggingScreenCircle(Point centerPoint)
        {
            mScreenCircleCenter = centerPoint;
            m2DCircle.Visibility = Visibility.Visible;
            // Starts as a one-pixel ellipse with its top-left corner at the center;
            // DragScreenCircleTo then re-centres it.
            m2DCircle.Width = 1;
            m2DCircle.Height = 1;
            m2DCircle.Margin = new Thickness(centerPoint.X, centerPoint.Y, 0, 0);
        }

        public void StartDraggingScreenBox(Point startPoint)
        {
            mScreenBoxStartPoint = startPoint;

            m2DBoxOutline.Visibility = Visibility.Visible;
            m2DBoxOutline.Margin = new Thickness(startPoint.X, startPoint.Y, 0, 0);
            // A tiny non-zero size is kept until the first DragScreenBoxTo call sets the real
            // width and height.
            m2DBoxOutline.Width = 0.00001;
            m2DBoxOutline.Height = 0.00001;
        }

        public bool DraggingScreenBox
        {
            get { return m2DBoxOutline.Visibility == Visibility.Visible; }
        }

        public bool DraggingScreenCircle
        {
            get { return m2DCircle.Visibility == Visibility.Visible; }
        }

        public void DragScreenCircleTo(Point endPoint)
        {
            // The radius is the distance from the center to the mouse. For example, center (10,10)
            // and end (13,14) give radius 5, a margin of (5,5) and a 10 by 10 ellipse.
            double width = endPoint.X - mScreenCircleCenter.X;
            double height = endPoint.Y - mScreenCircleCenter.Y;

            double radius = Math.Sqrt(width*width + height*height);

            // A zero radius leaves the previous size and position unchanged.
            if (radius > 0)
            {
                double startX = mScreenCircleCenter.X - radius;
                double startY = mScreenCircleCenter.Y - radius;

                m2DCircle.Margin = new Thickness(startX, startY, 0, 0);
                m2DCircle.Width = radius*2;
                m2DCircle.Height = radius*2;
            }
        }

        public void DragScreenBoxTo(Point endPoint)
        {
            // Min and Abs let the box be dragged in any direction. For example, start (50,40) and
            // end (20,60) give a margin of (20,40), a width of 30 and a height of 20.
            double startX = Math.Min(endPoint.X, mScreenBoxStartPoint.X);
            double startY = Math.Min(endPoint.Y, mScreenBoxStartPoint.Y);

            double width  = Math.Abs(endPoint.X - mScreenBoxStartPoint.X);
            double height = Math.Abs(endPoint.Y - mScreenBoxStartPoint.Y);


            m2DBoxOutline.Margin = new Thickness(startX, startY, 0, 0);
            m2DBoxOutline.Width  = width;

            // Width is always written, but height only when positive, so a purely horizontal drag
            // keeps the last height.
            if (height > 0)
                m2DBoxOutline.Height = height;
        }

        public double DraggingScreenCircleRadius
        {
            // Valid because DragScreenCircleTo always sets the width to twice the radius.
            get { return m2DCircle.Width/2; }
        }

        public void StartDraggingPolygon(Point3D startPoint)
        {
            m3DPolygonLines.Clear();
            m3DPolygonLines.Add(startPoint);
            // The second point is the moving vertex; offsetting it by 0.00001 on each axis gives
            // two distinct points, so UpdatePolygon shows the polyline immediately.
            m3DPolygonLines.Add(new Point3D(startPoint.X + 0.00001, startPoint.Y + 0.00001, startPoint.Z + 0.00001));
            UpdatePolygon();
        }

        public void DragPolygonTo(Point3D endPoint)
        {
            // Only the trailing moving vertex is replaced; with fewer than two points the list is
            // left as is and only redrawn.
            int lastIndex = m3DPolygonLines.Count - 1;
            if (lastIndex >= 1)
            {
                m3DPolygonLines.RemoveAt(lastIndex);
                m3DPolygonLines.Add(endPoint);

            }
            UpdatePolygon();
        }

        public void SetPolygonPoint(Point3D startPoint)
        {
            // Fixes the moving vertex at the given point and appends a new moving vertex just
            // beside it. For example, [A, A'] becomes [A, B, B'].
            DragPolygonTo(startPoint);
            m3DPolygonLines.Add(new Point3D(startPoint.X + 0.00001, startPoint.Y + 0.00001, startPoint.Z + 0.00001));
            UpdatePolygon();
        }

        public void RemovePolygonPoint(int index)
        {
            // The bound excludes the last index, so the moving vertex can never be removed this
            // way; any out-of-range index just triggers a redraw.
            if (index >= 0 && index < m3DPolygonLines.Count() - 1)
                m3DPolygonLines.RemoveAt(index);

            UpdatePolygon();
        }

        void UpdatePolygon()
        {
            if (m3DPolygonLines.Count > 1)
            {
                // Both point collections are rebuilt from scratch on every update, so they always
                // match the 3D list after a camera change or an edit.
                m2DPolyLine.Points.Clear();
                m2DPolygon.Points.Clear();
                foreach (var m3DLinePoint in m3DPolygonLines)
                {
                    Point pointLocation = ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.GraphicController.GetTextCanvasPoint(m3DLinePoint);
                    m2DPolyLine.Points.Add(pointLocation);
                    m2DPolygon.Points.Add(pointLocation);
                }

                // With three or more vertices, the outline is closed by repeating the first point
                // at the end.
                if (m3DPolygonLines.Count > 2)
                    m2DPolyLine.Points.Add(m2DPolyLine.Points[0]);

                m2DPolyLine.Visibility = Visibility.Visible;

                // The fill appears only once the outline has more than two points. For example,
                // two vertices give a bare segment, while three give a closed four-point outline
                // with a filled polygon.
                if (m2DPolyLine.Points.Count > 2)
                    m2DPolygon.Visibility = Visibility.Visible;
                else
                    m2DPolygon.Visibility = Visibility.Collapsed;
            }
            else
            {
                m2DPolyLine.Visibility = Visibility.Collapsed;
                m2DPolygon.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns a copy, so callers can change the list without affecting the rubber band.
        /// </summary>
        public List<Point3D> GetPolygonPoints(bool includeOnlySetPoints)
        {
            List<Point3D> pointsList = new List<Point3D>();
            foreach (Point3D point in m3DPolygonLines)
            {
                pointsList.Add(point);
            }

            // Dropping the last entry removes the vertex that still follows the mouse, leaving
            // only the points fixed by StartDraggingPolygon and SetPolygonPoint.
            if (includeOnlySetPoints && pointsList.Count > 0)
                pointsList.RemoveAt(pointsList.Count - 1); // the last point is non-final

            return pointsList;
        }

        public bool DraggingPolygon
        {
            // Stays true from StartDraggingPolygon until EndRubberBanding clears the list, even
            // when the shapes are hidden.
            get { return m3DPolygonLines.Count > 0; }
        }
    }
}
