// Stand-in for the outside DXF library, written from its callers: a point in space.
using System.Globalization;

namespace WW.Math {
    public struct Point3D {
        public Point3D(double x, double y, double z) {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Lifts a plane point to the given height.
        /// </summary>
        public Point3D(Point2D point, double z) : this(point.X, point.Y, z) { }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", X, Y, Z);
        }
    }
}
