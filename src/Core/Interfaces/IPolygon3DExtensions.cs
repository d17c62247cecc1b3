using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Comparisons and insets for every <see cref="IPolygon3D"/>.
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

        /// <summary>
        /// The polygon with every side moved inward in its plane by the distance, each corner where
        /// its two moved sides meet (the miter held to three times the distance at sharp corners);
        /// the polygon itself when the distance is not positive, it has no area, or the inset would
        /// turn it over.
        /// </summary>
        public static IPolygon3D Shrink(this IPolygon3D polygon, double distance)
        {
            var c = polygon.CornerPoints;
            var area = polygon.AreaVector();
            if (distance <= 0 || c.Count < 3 || area.Length == 0)
                return polygon;
            var n = new Vector3D(area.X, area.Y, area.Z, true);
            var corners = new List<IPoint3D>();
            for (int i = 0; i < c.Count; i++)
            {
                IPoint3D p = c[(i + c.Count - 1) % c.Count], v = c[i], q = c[(i + 1) % c.Count];
                Vector3D a = InwardNormal(p, v, n), b = InwardNormal(v, q, n);
                double f = 1 + a.Dot(b);
                double mx = f > 1e-9 ? (a.X + b.X) / f : a.X;
                double my = f > 1e-9 ? (a.Y + b.Y) / f : a.Y;
                double mz = f > 1e-9 ? (a.Z + b.Z) / f : a.Z;
                double m = System.Math.Sqrt(mx * mx + my * my + mz * mz);
                if (m > 3)
                {
                    mx *= 3 / m;
                    my *= 3 / m;
                    mz *= 3 / m;
                }
                corners.Add(new Point3D(v.X + distance * mx, v.Y + distance * my, v.Z + distance * mz));
            }
            var shrunk = Polygon3D.TryConstructPolygon3D(corners);
            if (shrunk == null || shrunk.AreaVector().Dot(n) <= 0)
                return polygon;
            return shrunk;
        }

        /// <summary>
        /// The unit normal of the side from a to b that points into a polygon whose area vector is n.
        /// </summary>
        private static Vector3D InwardNormal(IPoint3D a, IPoint3D b, Vector3D n)
        {
            var side = new Vector3D(b.X - a.X, b.Y - a.Y, b.Z - a.Z);
            return side.Length > 0 ? n.Cross(new Vector3D(side.X, side.Y, side.Z, true)) : new Vector3D(0, 0, 0);
        }
    }
}
