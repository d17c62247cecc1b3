// Stand-in for the outside DXF library, written from its callers: a point in homogeneous coordinates, as the
// drawing calls hand them to a graphics factory. W is 1 for every point the stand-in draws.
using System.Globalization;

namespace WW.Math {
    public struct Vector4D {
        public Vector4D(Point3D point) {
            X = point.X;
            Y = point.Y;
            Z = point.Z;
            W = 1.0;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double W { get; }

        /// <summary>
        /// The point this vector stands for (X, Y and Z divided by W).
        /// </summary>
        public static explicit operator Point3D(Vector4D v) {
            return new Point3D(v.X / v.W, v.Y / v.W, v.Z / v.W);
        }

        public static bool operator ==(Vector4D a, Vector4D b) {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W;
        }

        public static bool operator !=(Vector4D a, Vector4D b) {
            return !(a == b);
        }

        public override bool Equals(object obj) {
            return obj is Vector4D v && this == v;
        }

        public override int GetHashCode() {
            return System.HashCode.Combine(X, Y, Z, W);
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", X, Y, Z, W);
        }
    }
}
