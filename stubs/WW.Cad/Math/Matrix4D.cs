// Stand-in for the outside DXF library, written from its callers: a 4 x 4 transform (row-major, points as columns).
// Besides the members the callers use, it builds the transforms that DXF drawing needs (block inserts and the
// object coordinate system of planar entities).
namespace WW.Math {
    public sealed class Matrix4D {
        public static readonly Matrix4D Identity = new Matrix4D(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0);

        private readonly double[] mValues;

        /// <summary>
        /// The three top rows of an affine transform; the bottom row is 0 0 0 1.
        /// </summary>
        private Matrix4D(params double[] rows) {
            mValues = new double[16];
            rows.CopyTo(mValues, 0);
            mValues[15] = 1.0;
        }

        public Point3D Transform(Point3D p) {
            double[] m = mValues;
            return new Point3D(m[0] * p.X + m[1] * p.Y + m[2] * p.Z + m[3],
                               m[4] * p.X + m[5] * p.Y + m[6] * p.Z + m[7],
                               m[8] * p.X + m[9] * p.Y + m[10] * p.Z + m[11]);
        }

        /// <summary>
        /// The transform that applies <paramref name="second"/> first and then <paramref name="first"/>.
        /// </summary>
        internal static Matrix4D Multiply(Matrix4D first, Matrix4D second) {
            var result = new Matrix4D();
            for (int row = 0; row < 4; row++) {
                for (int col = 0; col < 4; col++) {
                    double sum = 0;
                    for (int k = 0; k < 4; k++) {
                        sum += first.mValues[row * 4 + k] * second.mValues[k * 4 + col];
                    }
                    result.mValues[row * 4 + col] = sum;
                }
            }
            return result;
        }

        internal static Matrix4D Translation(double x, double y, double z) {
            return new Matrix4D(1, 0, 0, x, 0, 1, 0, y, 0, 0, 1, z);
        }

        internal static Matrix4D Scaling(double x, double y, double z) {
            return new Matrix4D(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0);
        }

        internal static Matrix4D RotationZ(double angle) {
            double c = System.Math.Cos(angle);
            double s = System.Math.Sin(angle);
            return new Matrix4D(c, -s, 0, 0, s, c, 0, 0, 0, 0, 1, 0);
        }

        /// <summary>
        /// From the object coordinate system of a DXF entity with the given extrusion direction to world coordinates,
        /// by the DXF "arbitrary axis" rule: the x axis is world Y (near the world Z axis) or world Z crossed with
        /// the extrusion direction, the y axis the extrusion direction crossed with the x axis.
        /// </summary>
        internal static Matrix4D ObjectToWorld(Vector3D normal) {
            Vector3D n = normal.Normalized();
            Vector3D axis = System.Math.Abs(n.X) < 1.0 / 64 && System.Math.Abs(n.Y) < 1.0 / 64 ? new Vector3D(0, 1, 0) : new Vector3D(0, 0, 1);
            Vector3D ax = Vector3D.Cross(axis, n).Normalized();
            Vector3D ay = Vector3D.Cross(n, ax).Normalized();
            return new Matrix4D(ax.X, ay.X, n.X, 0, ax.Y, ay.Y, n.Y, 0, ax.Z, ay.Z, n.Z, 0);
        }
    }
}
