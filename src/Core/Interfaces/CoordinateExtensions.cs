using System;
using System.Globalization;
using IXRARIX.Core.Geometry;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Cylindrical and spherical views of a point. Cylindrical coordinates are taken about a global
    /// axis: about Z the angle runs from +X toward +Y, about X from +Y toward +Z, about Y from +Z
    /// toward +X (right-handed cyclic order). Spherical: rho is the distance from the origin, theta
    /// the angle in the XY plane from +X, phi the angle down from +Z. Angles are in radians.
    /// </summary>
    public static class CoordinateExtensions
    {
        private static void InPlane(IPoint3D p, Cartesian axis, out double a, out double b, out double along)
        {
            switch (axis)
            {
                case Cartesian.X: a = p.Y; b = p.Z; along = p.X; break;
                case Cartesian.Y: a = p.Z; b = p.X; along = p.Y; break;
                default: a = p.X; b = p.Y; along = p.Z; break;
            }
        }

        /// <summary>
        /// The point as the user enters it in the coordinate system, lengths in large length units
        /// and angles in angle units: "(x, y, z)", "(r, theta, along)" about the polar axis, or
        /// "(rho, theta, phi)".
        /// </summary>
        public static string Display(this IPoint3D p, DefaultCoordinateSystem system)
        {
            string Length(double value) => Units.Unit.show(Units.ETUnit.LENGTH_LARGE_UNIT, value);
            string Angle(double value) => Units.Unit.show(Units.ETUnit.ANGLE_UNIT, value);
            switch (system)
            {
                case DefaultCoordinateSystem.PolarX:
                case DefaultCoordinateSystem.PolarY:
                case DefaultCoordinateSystem.PolarZ:
                    Cartesian axis = system == DefaultCoordinateSystem.PolarX ? Cartesian.X : system == DefaultCoordinateSystem.PolarY ? Cartesian.Y : Cartesian.Z;
                    return "(" + Length(p.CylindricalRadius(axis)) + ", " + Angle(p.CylindricalTheta(axis)) + ", " + Length(p.XYZ(axis)) + ")";
                case DefaultCoordinateSystem.Spherical:
                    return "(" + Length(p.SphericalRho()) + ", " + Angle(p.SphericalTheta()) + ", " + Angle(p.SphericalPhi()) + ")";
                default:
                    return "(" + Length(p.X) + ", " + Length(p.Y) + ", " + Length(p.Z) + ")";
            }
        }

        /// <summary>
        /// Distance of the point from the given global axis.
        /// </summary>
        public static double CylindricalRadius(this IPoint3D p, Cartesian axis)
        {
            InPlane(p, axis, out double a, out double b, out _);
            return Math.Sqrt(a * a + b * b);
        }

        /// <summary>
        /// Angle of the point about the given global axis, in (-π, π].
        /// </summary>
        public static double CylindricalTheta(this IPoint3D p, Cartesian axis)
        {
            InPlane(p, axis, out double a, out double b, out _);
            return Math.Atan2(b, a);
        }

        public static double SphericalRho(this IPoint3D p) => Math.Sqrt(p.X * p.X + p.Y * p.Y + p.Z * p.Z);

        public static double SphericalTheta(this IPoint3D p) => Math.Atan2(p.Y, p.X);

        public static double SphericalPhi(this IPoint3D p)
        {
            double rho = p.SphericalRho();
            return rho == 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, p.Z / rho)));
        }

        /// <summary>
        /// The point at radius and angle about this axis, at the given coordinate along the axis.
        /// </summary>
        public static IPoint3D SetCylindrical(this Cartesian axis, double radius, double theta, double along)
        {
            double a = radius * Math.Cos(theta), b = radius * Math.Sin(theta);
            switch (axis)
            {
                case Cartesian.X: return new Point3D(along, a, b);
                case Cartesian.Y: return new Point3D(b, along, a);
                default: return new Point3D(a, b, along);
            }
        }

        /// <summary>
        /// The point at distance rho (this value) from the origin, at the angles theta and phi.
        /// </summary>
        public static IPoint3D SetSpherical(this double rho, double theta, double phi)
            => new Point3D(rho * Math.Sin(phi) * Math.Cos(theta), rho * Math.Sin(phi) * Math.Sin(theta), rho * Math.Cos(phi));

        public static double DistanceTo(this IPoint3D p, IPoint3D other) => Math.Sqrt(p.DistanceSquaredTo(other));

        /// <summary>
        /// True when the points are at the same place within the nodal tolerance of
        /// <see cref="Utility.DoubleUtility"/>.
        /// </summary>
        public static bool IsSameLocation(this IPoint3D p, IPoint3D other)
            => Utility.DoubleUtility.Equals(p.X, other.X) && Utility.DoubleUtility.Equals(p.Y, other.Y) && Utility.DoubleUtility.Equals(p.Z, other.Z);

        /// <summary>
        /// "(x, y, z)" with the given number of decimals (a negative count gives three); with
        /// utilizeSciNot very large or small values are written in scientific notation, and with
        /// showParentheses false the brackets are left off.
        /// </summary>
        public static string Print(this IPoint3D p, int decimals, bool utilizeSciNot = false, bool showParentheses = true)
        {
            int d = decimals < 0 ? 3 : decimals;
            string Fmt(double v)
            {
                double a = Math.Abs(v);
                if (utilizeSciNot && a != 0 && (a >= 1e6 || a < 1e-3))
                    return v.ToString("0.###E+0", CultureInfo.CurrentCulture);
                double r = Math.Round(v, Math.Min(d, 15));
                return (r == 0 ? 0 : r).ToString("0." + new string('#', d), CultureInfo.CurrentCulture);
            }
            string s = Fmt(p.X) + ", " + Fmt(p.Y) + ", " + Fmt(p.Z);
            return showParentheses ? "(" + s + ")" : s;
        }
    }
}
