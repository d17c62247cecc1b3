using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Visuals;

namespace IXRARIX.UI.Graphics.Grids
{
    /// <summary>
    /// The drawing grids of the 3-D view: grid lines (given as pairs of points) drawn as lines, and their
    /// intersection points, which the cursor snaps to.
    /// </summary>
    public class GraphicGrids : ModelVisual3D
    {
        private readonly List<Point3D> mLines = new List<Point3D>();
        private readonly List<Point3D> mPoints = new List<Point3D>();
        private double mPixelSize = 1;

        public GraphicGrids()
        {
            GridPoints = new ModelVisual3D();
        }

        /// <summary>The markers of the grid points (shown in the viewport by the view).</summary>
        public ModelVisual3D GridPoints { get; }

        /// <summary>Whether the grids are shown.</summary>
        public Visibility Visibility { get; set; } = Visibility.Visible;

        /// <summary>Colour of the grid lines.</summary>
        public Color LineColor { get; set; } = Colors.LightGray;

        /// <summary>True when grids are shown and have points to snap to.</summary>
        public bool HasVisibleGrids => Visibility == Visibility.Visible && mPoints.Count > 0;

        //----------------------------------------------------------------------------------------
        /// <summary>Sets the grid lines (two points each) and their snap points.</summary>
        public void SetGrids(IEnumerable<Point3D> linePositions, IEnumerable<Point3D> points)
        {
            mLines.Clear();
            mLines.AddRange(linePositions ?? Enumerable.Empty<Point3D>());
            mPoints.Clear();
            mPoints.AddRange(points ?? Enumerable.Empty<Point3D>());
            UpdateStaticObjects(mPixelSize);
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Draws the grid lines into target (cleared by the caller).</summary>
        public void DrawGrid(ref ModelVisual3D target)
        {
            if (target == null) { target = new ModelVisual3D(); }
            if (Visibility != Visibility.Visible || mLines.Count < 2) { return; }
            target.Children.Add(new MultiLineVisual3D { Positions = new Point3DCollection(mLines), LineColor = LineColor, LineThickness = 1 });
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Rebuilds the point markers for the world size of a pixel.</summary>
        public void UpdateStaticObjects(double pixelSize)
        {
            mPixelSize = pixelSize;
            GridPoints.Children.Clear();
            if (Visibility == Visibility.Visible)
            {
                // One visual per point, so that a hit test tells which grid point was hit.
                var material = new DiffuseMaterial(new SolidColorBrush(LineColor));
                double size = 4 * pixelSize;
                foreach (Point3D p in mPoints)
                {
                    GridPoints.Children.Add(new GridPoint(p, size, material));
                }
            }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The grid point nearest to any of the points.</summary>
        public Point3D NearestGridPoint(IEnumerable<Point3D> points)
        {
            Point3D best = new Point3D();
            double bestDistance = double.MaxValue;
            foreach (Point3D p in points)
            {
                Point3D g = NearestGridPoint(p.X, p.Y, p.Z);
                double d = (g - p).LengthSquared;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = g;
                }
            }
            return best;
        }

        /// <summary>The grid point nearest to (x, y, z) (the point itself when there are none).</summary>
        public Point3D NearestGridPoint(double x, double y, double z)
        {
            Point3D p = new Point3D(x, y, z);
            if (mPoints.Count == 0) { return p; }
            return mPoints.OrderBy(g => (g - p).LengthSquared).First();
        }
    }
}
