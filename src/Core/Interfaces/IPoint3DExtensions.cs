using System.Collections.Generic;
using System.Globalization;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Point arithmetic for every <see cref="IPoint3D"/>; each result is a new point.
    /// </summary>
    public static class IPoint3DExtensions
    {
        public static Point3D WithMultiply(this IPoint3D point, double factor) => new Point3D(point.X * factor, point.Y * factor, point.Z * factor);

        public static Point3D WithAdd(this IPoint3D point, IPoint3D other) => new Point3D(point.X + other.X, point.Y + other.Y, point.Z + other.Z);

        public static Point3D WithSubtract(this IPoint3D point, IPoint3D other) => new Point3D(point.X - other.X, point.Y - other.Y, point.Z - other.Z);

        /// <summary>
        /// The point of the plane nearest the point (its foot on the plane).
        /// </summary>
        public static Point3D ClosestPointOnPlane(this IPoint3D point, Plane3D plane) => plane.ClosestPoint(point);

        public static double DistanceSquaredTo(this IPoint3D point, IPoint3D other)
        {
            double dx = point.X - other.X, dy = point.Y - other.Y, dz = point.Z - other.Z;
            return dx * dx + dy * dy + dz * dz;
        }

        /// <summary>
        /// True when the other point lies within the tolerance distance of this one.
        /// </summary>
        public static bool IsClose(this IPoint3D point, IPoint3D other, double tolerance) => point.DistanceSquaredTo(other) <= tolerance * tolerance;

        /// <summary>
        /// Keeps the first of each group of points that lie within the tolerance of one another.
        /// </summary>
        public static IEnumerable<T> DistinctByLocation<T>(this IEnumerable<T> points, double tolerance) where T : IPoint3D
            => MoreLinq.DistinctBy(points, p => p, (a, b) => a.IsClose(b, tolerance));

        /// <summary>
        /// The coordinate along the global axis.
        /// </summary>
        public static double XYZ(this IPoint3D point, Cartesian axis)
        {
            switch (axis)
            {
                case Cartesian.X: return point.X;
                case Cartesian.Y: return point.Y;
                default: return point.Z;
            }
        }

        /// <summary>
        /// A comparer that takes two points as equal when they lie within the tolerance distance of
        /// each other (e.g. the project's nodal tolerance). Such an equality is not transitive, so
        /// every point has the same hash code: use it for comparisons (SequenceEqual, Contains),
        /// not to build hash sets.
        /// </summary>
        public static IEqualityComparer<T> GetComparer<T>(this double tolerance) where T : IPoint3D => new ToleranceComparer<T>(tolerance);

        private sealed class ToleranceComparer<T> : IEqualityComparer<T> where T : IPoint3D
        {
            private readonly double mTolerance;

            public ToleranceComparer(double tolerance)
            {
                mTolerance = tolerance;
            }

            public bool Equals(T a, T b)
            {
                if (a == null || b == null)
                    return a == null && b == null;
                return a.IsClose(b, mTolerance);
            }

            public int GetHashCode(T point) => 0;
        }

        /// <summary>
        /// The coordinates as "(x, y, z)", each to at most three decimals.
        /// </summary>
        public static string Print(this IPoint3D point) => string.Format(CultureInfo.CurrentCulture, "({0:0.###}, {1:0.###}, {2:0.###})", point.X, point.Y, point.Z);
    }
}
