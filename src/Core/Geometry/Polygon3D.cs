using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A flat polygon in space, given by its corners in order; the last corner joins the first.
    /// Orientation, containment and overlap are worked out in the polygon's plane, projected on
    /// the global plane it faces most and seen from the side its normal points to (the normal
    /// follows the corners by the right-hand rule).
    /// </summary>
    public class Polygon3D : IPolygon3D
    {
        private readonly List<Point3D> mCorners = new List<Point3D>();

        public Polygon3D()
        {
        }

        /// <summary>
        /// A copy of the polygon's corners.
        /// </summary>
        public Polygon3D(IPolygon3D other)
        {
            foreach (var corner in other.CornerPoints)
                mCorners.Add(new Point3D(corner.X, corner.Y, corner.Z));
        }

        /// <summary>
        /// The regular polygon with the number of sides whose corners lie on the circle of the
        /// radius about the centre, in a plane parallel to XY, the first corner on +X from the
        /// centre, counterclockwise seen from +Z.
        /// </summary>
        public Polygon3D(double radius, int sides, IPoint3D center)
        {
            for (int i = 0; i < sides; i++)
            {
                double angle = 2 * System.Math.PI * i / sides;
                mCorners.Add(new Point3D(center.X + radius * System.Math.Cos(angle), center.Y + radius * System.Math.Sin(angle), center.Z));
            }
        }

        public int CornerCount => mCorners.Count;

        public IReadOnlyList<IPoint3D> CornerPoints => mCorners;

        /// <summary>
        /// Adds a copy of the corner. The last corner finishes the polygon: if it repeats the
        /// first corner (a closing point), it is dropped.
        /// </summary>
        public void AddCorner(IPoint3D corner, bool isLastCorner)
        {
            mCorners.Add(new Point3D(corner.X, corner.Y, corner.Z));
            if (isLastCorner && mCorners.Count > 1 && mCorners[0].IsClose(corner, DoubleUtility.Tolerance))
                mCorners.RemoveAt(mCorners.Count - 1);
        }

        /// <summary>
        /// True when the corners run clockwise seen from the positive side of the global axis the
        /// polygon faces most (from +Z for a polygon in plan).
        /// </summary>
        public bool HasClockwiseOrdering
        {
            get
            {
                var normal = Normal(mCorners);
                return normal[DominantAxis(normal)] < 0;
            }
        }

        public void ReverseCorners() => mCorners.Reverse();

        /// <summary>
        /// At least three corners with an area, all in one plane, and no side crossing or touching
        /// another side that it does not join.
        /// </summary>
        public bool IsWellDefined
        {
            get
            {
                if (mCorners.Count < 3 || IsZeroArea(mCorners))
                    return false;
                var normal = Unit(Normal(mCorners));
                double tolerance = PlaneTolerance(mCorners);
                if (mCorners.Any(c => Math.Abs(Dot(normal, Difference(c, mCorners[0]))) > tolerance))
                    return false;
                var flat = Project(mCorners, DominantAxis(normal));
                int count = flat.Count;
                for (int i = 0; i < count; i++)
                {
                    for (int j = i + 1; j < count; j++)
                    {
                        bool adjacent = j == i + 1 || (i == 0 && j == count - 1);
                        if (!adjacent && SegmentsMeet(flat[i], flat[(i + 1) % count], flat[j], flat[(j + 1) % count], true))
                            return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// True when the point, projected on the polygon's plane, lies inside it or on its
        /// outline.
        /// </summary>
        public bool IsPointContained(IPoint3D point) => Locate(point) >= 0;

        /// <summary>
        /// True when the two polygons share some area in this polygon's plane; polygons that only
        /// touch along a side or at a corner do not overlap.
        /// </summary>
        public bool Overlaps(Polygon3D other)
        {
            int axis = DominantAxis(Normal(mCorners));
            var a = Project(mCorners, axis);
            var b = Project(other.mCorners, axis);
            for (int i = 0; i < a.Count; i++)
            {
                for (int j = 0; j < b.Count; j++)
                {
                    if (SegmentsMeet(a[i], a[(i + 1) % a.Count], b[j], b[(j + 1) % b.Count], false))
                        return true;
                }
            }
            return other.mCorners.Append(Centroid(other.mCorners)).Any(p => Locate(p) > 0)
                || mCorners.Append(Centroid(mCorners)).Any(p => other.Locate(p) > 0);
        }

        /// <summary>
        /// A polygon from the points in order, leaving out a point that repeats the one before it
        /// (and a last point that repeats the first); null when fewer than three corners remain or
        /// they enclose no area.
        /// </summary>
        public static Polygon3D TryConstructPolygon3D(IEnumerable<IPoint3D> points)
        {
            var polygon = new Polygon3D();
            foreach (var point in points)
            {
                if (polygon.CornerCount == 0 || !polygon.mCorners[polygon.CornerCount - 1].IsClose(point, DoubleUtility.Tolerance))
                    polygon.AddCorner(point, false);
            }
            if (polygon.CornerCount > 1 && polygon.mCorners[0].IsClose(polygon.mCorners[polygon.CornerCount - 1], DoubleUtility.Tolerance))
                polygon.mCorners.RemoveAt(polygon.CornerCount - 1);
            return polygon.CornerCount < 3 || IsZeroArea(polygon.mCorners) ? null : polygon;
        }

        public static Polygon3D operator *(Polygon3D polygon, double factor)
        {
            var result = new Polygon3D();
            result.mCorners.AddRange(polygon.mCorners.Select(c => c.WithMultiply(factor)));
            return result;
        }

        /// <summary>
        /// 1 inside, 0 on the outline, -1 outside, in the projection on the polygon's plane.
        /// </summary>
        private int Locate(IPoint3D point)
        {
            int axis = DominantAxis(Normal(mCorners));
            var flat = Project(mCorners, axis);
            var p = Project(new[] { point }, axis)[0];
            bool inside = false;
            for (int i = 0, j = flat.Count - 1; i < flat.Count; j = i++)
            {
                var a = flat[j];
                var b = flat[i];
                if (OnSegment(p, a, b))
                    return 0;
                if ((b[1] > p[1]) != (a[1] > p[1]) && p[0] < (a[0] - b[0]) * (p[1] - b[1]) / (a[1] - b[1]) + b[0])
                    inside = !inside;
            }
            return inside ? 1 : -1;
        }

        /// <summary>
        /// The area vector (Newell's method): normal to the plane, twice the area long.
        /// </summary>
        internal static double[] Normal(IReadOnlyList<IPoint3D> corners)
        {
            var normal = new double[3];
            for (int i = 0; i < corners.Count; i++)
            {
                var a = corners[i];
                var b = corners[(i + 1) % corners.Count];
                normal[0] += (a.Y - b.Y) * (a.Z + b.Z);
                normal[1] += (a.Z - b.Z) * (a.X + b.X);
                normal[2] += (a.X - b.X) * (a.Y + b.Y);
            }
            return normal;
        }

        internal static double PlaneTolerance(IReadOnlyList<IPoint3D> corners)
        {
            double size = corners.Max(c => Math.Max(Math.Abs(c.X), Math.Max(Math.Abs(c.Y), Math.Abs(c.Z))));
            return 1e-6 * Math.Max(1.0, size);
        }

        internal static double[] Unit(double[] v)
        {
            double length = Math.Sqrt(Dot(v, v));
            return new[] { v[0] / length, v[1] / length, v[2] / length };
        }

        internal static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        internal static double[] Difference(IPoint3D a, IPoint3D b) => new[] { a.X - b.X, a.Y - b.Y, a.Z - b.Z };

        private static bool IsZeroArea(IReadOnlyList<IPoint3D> corners) => DoubleUtility.IsZero(Math.Sqrt(Dot(Normal(corners), Normal(corners))) / 2);

        internal static int DominantAxis(double[] normal)
        {
            double x = Math.Abs(normal[0]), y = Math.Abs(normal[1]), z = Math.Abs(normal[2]);
            return z >= x && z >= y ? 2 : x >= y ? 0 : 1;
        }

        /// <summary>
        /// The points on the global plane normal to the axis, with the two remaining axes in
        /// cyclic order so a turn about the positive axis stays counterclockwise.
        /// </summary>
        internal static List<double[]> Project(IEnumerable<IPoint3D> points, int axis)
            => points.Select(p => new[] { p.X, p.Y, p.Z }).Select(c => new[] { c[(axis + 1) % 3], c[(axis + 2) % 3] }).ToList();

        private static Point3D Centroid(IReadOnlyList<Point3D> corners)
            => new Point3D(corners.Average(c => c.X), corners.Average(c => c.Y), corners.Average(c => c.Z));

        private static double Cross(double[] o, double[] a, double[] b) => (a[0] - o[0]) * (b[1] - o[1]) - (a[1] - o[1]) * (b[0] - o[0]);

        private static bool OnSegment(double[] p, double[] a, double[] b)
        {
            double length = Math.Sqrt((b[0] - a[0]) * (b[0] - a[0]) + (b[1] - a[1]) * (b[1] - a[1]));
            return Math.Abs(Cross(a, b, p)) <= DoubleUtility.Tolerance * Math.Max(1.0, length)
                && Math.Min(a[0], b[0]) - DoubleUtility.Tolerance <= p[0] && p[0] <= Math.Max(a[0], b[0]) + DoubleUtility.Tolerance
                && Math.Min(a[1], b[1]) - DoubleUtility.Tolerance <= p[1] && p[1] <= Math.Max(a[1], b[1]) + DoubleUtility.Tolerance;
        }

        /// <summary>
        /// True when segments ab and cd cross; with touching, also when they only touch.
        /// </summary>
        private static bool SegmentsMeet(double[] a, double[] b, double[] c, double[] d, bool touching)
        {
            double d1 = Cross(c, d, a), d2 = Cross(c, d, b), d3 = Cross(a, b, c), d4 = Cross(a, b, d);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
                return true;
            return touching && (OnSegment(a, c, d) || OnSegment(b, c, d) || OnSegment(c, a, b) || OnSegment(d, a, b));
        }
    }
}
