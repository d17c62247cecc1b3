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
        /// A new point at (0, 0, 0) on each call, since points can be changed.
        /// </summary>
        public static Point3D Origin => new Point3D();

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public static Point3D operator *(Point3D point, double factor) => point.WithMultiply(factor);

        public override string ToString() => this.Print();
    }
}
