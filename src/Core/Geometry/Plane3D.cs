using System;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A plane in space with its own local axes: local z is the normal, local y lies in the plane
    /// along the reference direction, local x = y × z, and Origin is the local (0, 0, 0).
    /// </summary>
    public class Plane3D
    {
        /// <summary>
        /// The plane through origin with the given normal; referenceY, which must not be parallel
        /// to the normal, fixes the local y axis (its part within the plane).
        /// </summary>
        public Plane3D(Vector3D normal, Vector3D referenceY, Point3D origin)
        {
            Normal = new Vector3D(normal.X, normal.Y, normal.Z, true);
            double d = referenceY.Dot(Normal);
            LocalY = new Vector3D(referenceY.X - d * Normal.X, referenceY.Y - d * Normal.Y, referenceY.Z - d * Normal.Z, true);
            LocalX = LocalY.Cross(Normal);
            LocalX.Normalize();
            Origin = new Point3D(origin.X, origin.Y, origin.Z);
        }

        /// <summary>
        /// The plane through three points, its local x from the first point toward the second,
        /// or null when the points are in a line (or two are the same).
        /// </summary>
        public static Plane3D TryConstructPlane3D(IPoint3D p1, IPoint3D p2, IPoint3D p3)
        {
            Vector3D n = GetNormal(p1, p2, p3);
            if (n == null)
                return null;
            Vector3D x = new Vector3D(p2, p1, true);
            Vector3D y = n.Cross(x);
            return new Plane3D(n, y, new Point3D(p1.X, p1.Y, p1.Z));
        }

        /// <summary>
        /// The unit normal (p2 − p1) × (p3 − p1) of the triangle, or null when it has no area.
        /// </summary>
        public static Vector3D GetNormal(IPoint3D p1, IPoint3D p2, IPoint3D p3)
        {
            Vector3D a = new Vector3D(p2, p1);
            Vector3D b = new Vector3D(p3, p1);
            Vector3D n = a.Cross(b);
            double scale = Math.Max(a.Length, b.Length);
            if (DoubleUtility.IsZero(scale) || DoubleUtility.IsZero(n.Length / (scale * scale)))
                return null;
            n.Normalize();
            return n;
        }

        public Vector3D Normal { get; }

        public Vector3D LocalX { get; }

        public Vector3D LocalY { get; }

        public Point3D Origin { get; }

        /// <summary>
        /// Signed distance of the point from the plane, positive on the side the normal points to.
        /// </summary>
        public double DistanceTo(IPoint3D p) => (p.X - Origin.X) * Normal.X + (p.Y - Origin.Y) * Normal.Y + (p.Z - Origin.Z) * Normal.Z;

        /// <summary>
        /// The point in local coordinates (z is the distance from the plane).
        /// </summary>
        public Point3D GlobalToLocal(IPoint3D p)
        {
            double dx = p.X - Origin.X, dy = p.Y - Origin.Y, dz = p.Z - Origin.Z;
            return new Point3D(dx * LocalX.X + dy * LocalX.Y + dz * LocalX.Z,
                               dx * LocalY.X + dy * LocalY.Y + dz * LocalY.Z,
                               dx * Normal.X + dy * Normal.Y + dz * Normal.Z);
        }

        public Point3D LocalToGlobal(IPoint3D p)
            => new Point3D(Origin.X + p.X * LocalX.X + p.Y * LocalY.X + p.Z * Normal.X,
                           Origin.Y + p.X * LocalX.Y + p.Y * LocalY.Y + p.Z * Normal.Y,
                           Origin.Z + p.X * LocalX.Z + p.Y * LocalY.Z + p.Z * Normal.Z);

        /// <summary>
        /// The nearest point on the plane.
        /// </summary>
        public Point3D ClosestPoint(IPoint3D p)
        {
            double d = DistanceTo(p);
            return new Point3D(p.X - d * Normal.X, p.Y - d * Normal.Y, p.Z - d * Normal.Z);
        }

        /// <summary>
        /// The mirror image of the point across the plane.
        /// </summary>
        public Point3D Mirror(IPoint3D p)
        {
            double d = 2 * DistanceTo(p);
            return new Point3D(p.X - d * Normal.X, p.Y - d * Normal.Y, p.Z - d * Normal.Z);
        }
    }
}
