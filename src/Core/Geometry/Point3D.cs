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

        public static Point3D operator *(Point3D point, double factor) => point.WithMultiply(factor);

        public override string ToString() => this.Print();
    }
}
