using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A point in space; a point made from two coordinates lies at Z = 0. Arithmetic that returns
    /// new points is in <see cref="IPoint3DExtensions"/>.
    /// </summary>
    public class Point3D : IPoint3D
    {
        public Point3D()
        {
        }

        public Point3D(double x, double y)
            : this(x, y, 0)
        {
        }

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// A copy of another point's coordinates.
        /// </summary>
        public Point3D(IPoint3D point)
            : this(point.X, point.Y, point.Z)
        {
        }

        /// <summary>
        /// A new point at (0, 0, 0) on each call, since points can be changed.
        /// </summary>
        public static Point3D Origin => new Point3D();

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// The coordinate along an axis by its index, 0 = X, 1 = Y, 2 = Z (the order of <see cref="Cartesian"/>).
        /// </summary>
        public double this[int axis]
        {
            get
            {
                switch (axis)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                    default: throw new System.ArgumentOutOfRangeException(nameof(axis));
                }
            }
            set
            {
                switch (axis)
                {
                    case 0: X = value; break;
                    case 1: Y = value; break;
                    case 2: Z = value; break;
                    default: throw new System.ArgumentOutOfRangeException(nameof(axis));
                }
            }
        }

        /// <summary>
        /// Moves this point by the coordinates of another (adds them in place).
        /// </summary>
        public void MoveBy(IPoint3D offset)
        {
            X += offset.X;
            Y += offset.Y;
            Z += offset.Z;
        }

        /// <summary>
        /// Turns this point in place by the angle (radians, right-handed) about the axis through
        /// the centre (Rodrigues' rotation); nothing happens when the axis has no length.
        /// </summary>
        public void RotateAbout(IPoint3D center, double angle, IVector3D axis)
        {
            double length = System.Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            if (length == 0)
                return;
            double ux = axis.X / length, uy = axis.Y / length, uz = axis.Z / length;
            double c = System.Math.Cos(angle), s = System.Math.Sin(angle);
            double x = X - center.X, y = Y - center.Y, z = Z - center.Z;
            double d = ux * x + uy * y + uz * z;
            double cx = uy * z - uz * y, cy = uz * x - ux * z, cz = ux * y - uy * x;
            X = center.X + x * c + cx * s + ux * d * (1 - c);
            Y = center.Y + y * c + cy * s + uy * d * (1 - c);
            Z = center.Z + z * c + cz * s + uz * d * (1 - c);
        }

        public static Point3D operator *(Point3D point, double factor) => point.WithMultiply(factor);

        public static Point3D operator +(Point3D a, Point3D b) => a.WithAdd(b);

        public static Point3D operator -(Point3D a, Point3D b) => a.WithSubtract(b);

        public override string ToString() => this.Print();
    }
}
