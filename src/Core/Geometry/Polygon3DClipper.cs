using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// Boolean operations on two polygons in one plane, done by the Clipper2 library in the plane
    /// of the first polygon. The pieces keep the first polygon's facing. An operation fails when
    /// the second polygon is not in that plane or a piece would have a hole.
    /// </summary>
    public class Polygon3DClipper
    {
        /// <summary>
        /// Decimal places the coordinates are kept to while clipping.
        /// </summary>
        private const int mPrecision = 6;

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
            var normal = Polygon3D.Unit(Polygon3D.Normal(corners));
            double tolerance = Math.Max(Polygon3D.PlaneTolerance(corners), Polygon3D.PlaneTolerance(second.CornerPoints));
            if (second.CornerPoints.Any(c => Math.Abs(Polygon3D.Dot(normal, Polygon3D.Difference(c, corners[0]))) > tolerance))
                return false;

            // Plane axes: u along the first side, v = normal x u, so the pieces face as the first
            // polygon does.
            var side = Polygon3D.Difference(corners[1], corners[0]);
            double along = Polygon3D.Dot(side, normal);
            var u = Polygon3D.Unit(new[] { side[0] - along * normal[0], side[1] - along * normal[1], side[2] - along * normal[2] });
            var v = new[] { normal[1] * u[2] - normal[2] * u[1], normal[2] * u[0] - normal[0] * u[2], normal[0] * u[1] - normal[1] * u[0] };

            PathD ToPlane(Polygon3D polygon)
            {
                var path = new PathD(polygon.CornerPoints.Select(c => Polygon3D.Difference(c, corners[0])).Select(d => new PointD(Polygon3D.Dot(d, u), Polygon3D.Dot(d, v))));
                return Clipper.IsPositive(path) ? path : new PathD(Enumerable.Reverse(path));
            }

            var paths = Clipper.BooleanOp(operation, new PathsD { ToPlane(first) }, new PathsD { ToPlane(second) }, FillRule.NonZero, mPrecision);
            foreach (var path in paths)
            {
                if (!Clipper.IsPositive(path))
                    return false;
                var outline = removeCollinear ? Clipper.TrimCollinear(path, mPrecision) : path;
                var polygon = Polygon3D.TryConstructPolygon3D(outline.Select(p => (IPoint3D)new Point3D(
                    corners[0].X + p.x * u[0] + p.y * v[0], corners[0].Y + p.x * u[1] + p.y * v[1], corners[0].Z + p.x * u[2] + p.y * v[2])));
                if (polygon == null)
                    return false;
                result.Add(polygon);
            }
            return true;
        }
    }
}
