// Stand-in for the outside DXF library, written from its callers and the public DXF format: a VERTEX of a 3D
// POLYLINE, in world coordinates.
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfVertex3D {
        public DxfVertex3D(double x, double y, double z) {
            Position = new Point3D(x, y, z);
        }

        public Point3D Position { get; }
    }
}
