using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Checks on points and sets of points: undefined or infinite coordinates, and whether a
    /// set has a point at a location.
    /// </summary>
    public static class PointExtensions
    {
        /// <summary>
        /// Whether any coordinate is not a number (the point was never worked out).
        /// </summary>
        public static bool IsUndefined(this IPoint3D point) => double.IsNaN(point.X) || double.IsNaN(point.Y) || double.IsNaN(point.Z);

        /// <summary>
        /// Whether any coordinate is infinite.
        /// </summary>
        public static bool IsInfinity(this IPoint3D point) => double.IsInfinity(point.X) || double.IsInfinity(point.Y) || double.IsInfinity(point.Z);

        /// <summary>
        /// Whether any of the points lies within the tolerance of the location.
        /// </summary>
        public static bool AnyAt<T>(this IEnumerable<T> points, IPoint3D location, double tolerance) where T : IPoint3D
            => points != null && location != null && points.Any(p => p != null && p.IsClose(location, tolerance));
    }
}
