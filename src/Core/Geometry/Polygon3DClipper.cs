using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// Boolean operations on two polygons in one plane, done by the Clipper2 library on the global
    /// plane the first polygon faces most. The pieces keep the first polygon's facing. An
    /// operation fails when the second polygon is not in the first one's plane or a piece would
    /// have a hole.
    /// </summary>
    public class Polygon3DClipper
    {
        /// <summary>
        /// Decimal places the coordinates are kept to while clipping.
        /// </summary>
        private const int mPrecision = 8;

        public static Polygon3DClipper Default { get; } = new Polygon3DClipper();

        /// <summary>
        /// The parts of the first polygon that the second does not cover.
        /// </summary>
        public bool ClipSubtract(Polygon3D first, Polygon3D second, out List<Polygon3D> result)
            => Clip(ClipType.Difference, first, second, false, out result);

        /// <summary>
        /// The outlines of the area the two polygons cover together; with removeCollinear, corners
        /// that lie on a straight side (such as the ends of a shared side) are left out.
        /// </summary>
        public bool Merge(Polygon3D first, Polygon3D second, out List<Polygon3D> result, bool removeCollinear)
            => Clip(ClipType.Union, first, second, removeCollinear, out result);

        private static bool Clip(ClipType operation, Polygon3D first, Polygon3D second, bool removeCollinear, out List<Polygon3D> result)
        {
            result = new List<Polygon3D>();
            var corners = first.CornerPoints;
            var normal = Polygon3D.Normal(corners);
            var unit = Polygon3D.Unit(normal);
            double tolerance = Math.Max(Polygon3D.PlaneTolerance(corners), Polygon3D.PlaneTolerance(second.CornerPoints));
            if (second.CornerPoints.Any(c => Math.Abs(Polygon3D.Dot(unit, Polygon3D.Difference(c, corners[0]))) > tolerance))
                return false;

            // Clipped on the global plane the polygon faces most; a corner is lifted back onto the
            // polygon's plane along the axis left out.
            int axis = Polygon3D.DominantAxis(normal);
            PathD ToPlane(Polygon3D polygon)
            {
                var path = new PathD(Polygon3D.Project(polygon.CornerPoints, axis).Select(p => new PointD(p[0], p[1])));
                return Clipper.IsPositive(path) ? path : new PathD(Enumerable.Reverse(path));
            }
            IPoint3D Lift(PointD p)
            {
                var c = new double[3];
                c[(axis + 1) % 3] = p.x;
                c[(axis + 2) % 3] = p.y;
                var d = new[] { c[0] - corners[0].X, c[1] - corners[0].Y, c[2] - corners[0].Z };
                c[axis] -= Polygon3D.Dot(normal, d) / normal[axis];
                return new Point3D(c[0], c[1], c[2]);
            }

            var paths = Clipper.BooleanOp(operation, new PathsD { ToPlane(first) }, new PathsD { ToPlane(second) }, FillRule.NonZero, mPrecision);
            foreach (var path in paths)
            {
                if (!Clipper.IsPositive(path))
                    return false;
                var outline = removeCollinear ? Clipper.TrimCollinear(path, mPrecision) : path;
                var polygon = Polygon3D.TryConstructPolygon3D(outline.Select(Lift));
                if (polygon == null)
                    return false;
                if (normal[axis] < 0)
                    polygon.ReverseCorners();
                result.Add(polygon);
            }
            return true;
        }
    }
}
