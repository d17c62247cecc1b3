using System;
using System.Globalization;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Vector arithmetic and printing for every <see cref="IVector3D"/>.
    /// </summary>
    public static class IVector3DExtensions
    {
        public static double Length(this IVector3D v) => Math.Sqrt(v.X * v.X + v.Y * v.Y + v.Z * v.Z);

        public static double Dot(this IVector3D v, IVector3D other) => v.X * other.X + v.Y * other.Y + v.Z * other.Z;

        /// <summary>
        /// The vector scaled by <paramref name="factor"/>.
        /// </summary>
        public static Geometry.Vector3D WithMultiply(this IVector3D v, double factor) => new Geometry.Vector3D(v.X * factor, v.Y * factor, v.Z * factor);

        /// <summary>
        /// True when the vector points along a global axis (either sense).
        /// </summary>
        public static bool IsGlobalDirection(this IVector3D v) => Direction(v) != VectorDirection.Skewed;

        /// <summary>
        /// The cross product v x other (right-handed).
        /// </summary>
        public static Geometry.Vector3D Cross(this IVector3D v, IVector3D other)
            => new Geometry.Vector3D(v.Y * other.Z - v.Z * other.Y, v.Z * other.X - v.X * other.Z, v.X * other.Y - v.Y * other.X);

        /// <summary>
        /// "(x, y, z)", each component rounded to the given number of decimals (3 by default or when negative).
        /// </summary>
        public static string PrintVector(this IVector3D v, int decimals = 3)
        {
            // A negative count means the default of three decimals.
            if (decimals < 0)
                decimals = 3;
            string f = decimals == 0 ? "0" : "0." + new string('#', decimals);
            return "(" + Clean(v.X, decimals).ToString(f, CultureInfo.CurrentCulture) + ", "
                       + Clean(v.Y, decimals).ToString(f, CultureInfo.CurrentCulture) + ", "
                       + Clean(v.Z, decimals).ToString(f, CultureInfo.CurrentCulture) + ")";
        }

        /// <summary>
        /// Which global axis (and sense) the vector points along, or Skewed.
        /// </summary>
        public static VectorDirection Direction(this IVector3D v)
        {
            double len = v.Length();
            if (DoubleUtility.IsZero(len))
                return VectorDirection.Skewed;
            double x = v.X / len, y = v.Y / len, z = v.Z / len;
            if (DoubleUtility.IsZero(y) && DoubleUtility.IsZero(z))
                return x > 0 ? VectorDirection.PlusX : VectorDirection.MinusX;
            if (DoubleUtility.IsZero(x) && DoubleUtility.IsZero(z))
                return y > 0 ? VectorDirection.PlusY : VectorDirection.MinusY;
            if (DoubleUtility.IsZero(x) && DoubleUtility.IsZero(y))
                return z > 0 ? VectorDirection.PlusZ : VectorDirection.MinusZ;
            return VectorDirection.Skewed;
        }

        private static double Clean(double value, int decimals)
        {
            // Avoids printing "-0".
            double r = Math.Round(value, Math.Max(0, Math.Min(15, decimals)));
            return r == 0 ? 0 : r;
        }
    }
}
