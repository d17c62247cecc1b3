using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Data.Shapes.Database;
using Point3D = IXRARIX.Core.Geometry.Point3D;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// The shape of a member section as the views draw it, in section coordinates (x along the
    /// width, y along the depth, centroid at the origin): the outer loops and the holes. A
    /// database shape gives its own outline (arcs cut into short straight pieces); a parametric
    /// shape, a custom section (taken as a solid rectangle of its area and depth, as the analysis
    /// takes it) and a rigid link are drawn as rectangles.
    /// </summary>
    public class SectionDrawingGeometry
    {
        /// <summary>The size of the square a rigid link is drawn as (in).</summary>
        private const double kRigidLinkSize = 1.0;

        /// <summary>How many straight pieces a full circle is cut into.</summary>
        private const int kCircleSegments = 24;

        private readonly List<SectionPolygon> mOutlines = new List<SectionPolygon>();
        private readonly List<SectionPolygon> mHoles = new List<SectionPolygon>();

        public SectionDrawingGeometry(MemberSection section)
        {
            if (section?.Shape is DB_Base shape && shape.Outline != null && shape.Outline.Count > 0)
            {
                mOutlines.Add(new SectionPolygon(Corners(shape.Outline)));
                if (shape.Hole != null && shape.Hole.Count > 0)
                    mHoles.Add(new SectionPolygon(Corners(shape.Hole)));
                return;
            }
            double depth, width;
            if (section == null || section.IsRigidLink)
            {
                depth = width = kRigidLinkSize;
            }
            else if (section.ParametricShape != null)
            {
                depth = section.ParametricShape.Depth;
                width = section.ParametricShape.Width;
            }
            else
            {
                depth = section.Depth;
                width = depth > 0 ? section.Area / depth : 0;
            }
            if (!(depth > 0) || !(width > 0))
                depth = width = kRigidLinkSize;
            mOutlines.Add(new SectionPolygon(new[]
            {
                new Point3D(-width / 2, -depth / 2, 0),
                new Point3D(width / 2, -depth / 2, 0),
                new Point3D(width / 2, depth / 2, 0),
                new Point3D(-width / 2, depth / 2, 0)
            }));
        }

        /// <summary>
        /// The number of outer loops (at least one).
        /// </summary>
        public int Outlines => mOutlines.Count;

        /// <summary>
        /// The outer loop i, walked counterclockwise.
        /// </summary>
        public SectionPolygon OutlinePolygon(int i) => mOutlines[i];

        /// <summary>
        /// The number of holes (the inside of a tube).
        /// </summary>
        public int Holes => mHoles.Count;

        /// <summary>
        /// The hole i, walked clockwise.
        /// </summary>
        public SectionPolygon HolePolygon(int i) => mHoles[i];

        private static IEnumerable<Point3D> Corners(IEnumerable<ShapeEdge> edges)
        {
            var corners = new List<Point3D>();
            foreach (ShapeEdge edge in edges)
            {
                int pieces = edge.IsArc ? Math.Max(1, (int)Math.Ceiling(edge.Turn / (2 * Math.PI) * kCircleSegments)) : 1;
                for (int k = 0; k < pieces; k++)
                {
                    edge.At((double)k / pieces, out double x, out double y, out _, out _);
                    var p = new Point3D(x, y, 0);
                    if (corners.Count == 0 || !SameCorner(corners[corners.Count - 1], p))
                        corners.Add(p);
                }
            }
            if (corners.Count > 1 && SameCorner(corners[0], corners[corners.Count - 1]))
                corners.RemoveAt(corners.Count - 1);
            return corners;
        }

        private static bool SameCorner(Point3D a, Point3D b) => Math.Abs(a.X - b.X) < 1e-9 && Math.Abs(a.Y - b.Y) < 1e-9;
    }
}
