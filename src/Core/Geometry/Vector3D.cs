using System;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A direction or offset in space that can be changed in place (normalized, reversed, moved
    /// to another direction).
    /// </summary>
    public class Vector3D : IVector3D
    {
        public Vector3D()
        {
        }

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// A vector, made unit length when normalize is set.
        /// </summary>
        public Vector3D(double x, double y, double z, bool normalize)
            : this(x, y, z)
        {
            if (normalize)
                Normalize();
        }

        public Vector3D(IVector3D other)
            : this(other.X, other.Y, other.Z)
        {
        }

        /// <summary>
        /// The vector from tail to head, made unit length when normalize is set.
        /// </summary>
        public Vector3D(IPoint3D head, IPoint3D tail, bool normalize = false)
            : this(head.X - tail.X, head.Y - tail.Y, head.Z - tail.Z, normalize)
        {
        }

        public static Vector3D GlobalX => new Vector3D(1, 0, 0);

        public static Vector3D GlobalY => new Vector3D(0, 1, 0);

        public static Vector3D GlobalZ => new Vector3D(0, 0, 1);

        /// <summary>
        /// The unit vector along a global axis.
        /// </summary>
        public static IVector3D GlobalVector(Cartesian axis)
            => axis == Cartesian.X ? GlobalX : axis == Cartesian.Y ? (IVector3D)GlobalY : GlobalZ;

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public bool IsZero() => DoubleUtility.IsZero(Length);

        public double Dot(IVector3D other) => X * other.X + Y * other.Y + Z * other.Z;

        public static Vector3D operator *(Vector3D v, double factor) => new Vector3D(v.X * factor, v.Y * factor, v.Z * factor);

        public Vector3D Cross(IVector3D other)
            => new Vector3D(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);

        /// <summary>
        /// Makes the vector unit length. Returns null, or an error text when the vector has no
        /// length (it is then left as it is).
        /// </summary>
        public string Normalize()
        {
            double len = Length;
            if (DoubleUtility.IsZero(len))
                return "Cannot normalize a vector of zero length.";
            X /= len;
            Y /= len;
            Z /= len;
            return null;
        }

        public void ReverseDirection()
        {
            X = -X;
            Y = -Y;
            Z = -Z;
        }

        public void MoveTo(IVector3D other)
        {
            X = other.X;
            Y = other.Y;
            Z = other.Z;
        }

        /// <summary>
        /// Points the vector along the global direction, with unit length. Skewed leaves it as it is.
        /// </summary>
        public void MoveTo(VectorDirection direction)
        {
            switch (direction)
            {
                case VectorDirection.PlusX: MoveTo(new Vector3D(1, 0, 0)); break;
                case VectorDirection.MinusX: MoveTo(new Vector3D(-1, 0, 0)); break;
                case VectorDirection.PlusY: MoveTo(new Vector3D(0, 1, 0)); break;
                case VectorDirection.MinusY: MoveTo(new Vector3D(0, -1, 0)); break;
                case VectorDirection.PlusZ: MoveTo(new Vector3D(0, 0, 1)); break;
                case VectorDirection.MinusZ: MoveTo(new Vector3D(0, 0, -1)); break;
            }
        }

        public VectorDirection Direction() => IVector3DExtensions.Direction(this);

        /// <summary>
        /// True when the vector points along a global axis (either sense).
        /// </summary>
        public bool IsGlobalDirection() => Direction() != VectorDirection.Skewed;

        /// <summary>
        /// True when the vector lies in a global plane (one component is zero).
        /// </summary>
        public bool IsInGlobalPlane()
        {
            double len = Length;
            if (DoubleUtility.IsZero(len))
                return false;
            return DoubleUtility.IsZero(X / len) || DoubleUtility.IsZero(Y / len) || DoubleUtility.IsZero(Z / len);
        }

        /// <summary>
        /// The global axis with the largest component; isPositive tells its sense.
        /// </summary>
        public Cartesian CartesianDirection(out bool isPositive)
        {
            double ax = Math.Abs(X), ay = Math.Abs(Y), az = Math.Abs(Z);
            if (ax >= ay && ax >= az)
            {
                isPositive = X >= 0;
                return Cartesian.X;
            }
            if (ay >= az)
            {
                isPositive = Y >= 0;
                return Cartesian.Y;
            }
            isPositive = Z >= 0;
            return Cartesian.Z;
        }

        /// <summary>
        /// True when both vectors point the same way (same sense), the angle between them within
        /// the tolerance in radians.
        /// </summary>
        public bool IsSameDirection(IVector3D other, double tolerance)
        {
            double l1 = Length, l2 = other.Length();
            if (DoubleUtility.IsZero(l1) || DoubleUtility.IsZero(l2))
                return false;
            double cos = Dot(other) / (l1 * l2);
            return Math.Acos(Math.Max(-1, Math.Min(1, cos))) <= tolerance;
        }

        public override string ToString() => this.PrintVector();
    }
}
