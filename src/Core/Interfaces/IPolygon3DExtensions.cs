using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Comparisons for every <see cref="IPolygon3D"/>.
    /// </summary>
    public static class IPolygon3DExtensions
    {
        /// <summary>
        /// True when the polygons have their corners at the same places in the same ring order,
        /// whatever corner each starts from and whichever way round each runs.
        /// </summary>
        public static bool LocationEqual(this IPolygon3D polygon, IPolygon3D other)
        {
            int count = polygon.CornerCount;
            if (count != other.CornerCount)
                return false;
            var a = polygon.CornerPoints;
            var b = other.CornerPoints;
            return Enumerable.Range(0, count).Any(start =>
                Enumerable.Range(0, count).All(i => a[i].IsClose(b[(start + i) % count], DoubleUtility.Tolerance))
                || Enumerable.Range(0, count).All(i => a[i].IsClose(b[(start - i + count) % count], DoubleUtility.Tolerance)));
        }
    }
}
