// Stand-in for the outside DXF library, written from its callers: the box that holds a set of points. Before any
// point is added, Min, Max and Center are the origin.
namespace WW.Math {
    public sealed class Bounds3D {
        private bool mHasPoints;

        public Point3D Min { get; private set; }
        public Point3D Max { get; private set; }
        public Point3D Center => new Point3D((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);

        internal void Update(Point3D p) {
            if (!mHasPoints) {
                Min = p;
                Max = p;
                mHasPoints = true;
                return;
            }
            Min = new Point3D(System.Math.Min(Min.X, p.X), System.Math.Min(Min.Y, p.Y), System.Math.Min(Min.Z, p.Z));
            Max = new Point3D(System.Math.Max(Max.X, p.X), System.Math.Max(Max.Y, p.Y), System.Math.Max(Max.Z, p.Z));
        }
    }
}
