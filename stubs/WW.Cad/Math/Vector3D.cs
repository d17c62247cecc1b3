// Stand-in for the outside DXF library, written from its callers: a direction in space (an ellipse's axes, an
// entity's extrusion direction).
namespace WW.Math {
    public struct Vector3D {
        public Vector3D(double x, double y, double z) {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        internal static Vector3D Cross(Vector3D a, Vector3D b) {
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        internal Vector3D Normalized() {
            double length = System.Math.Sqrt(X * X + Y * Y + Z * Z);
            return new Vector3D(X / length, Y / length, Z / length);
        }
    }
}
