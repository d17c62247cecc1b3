// Stand-in for the outside DXF library, written from its callers and the public DXF format: a VERTEX of a 2D
// POLYLINE, in object coordinates, with the bulge (group 42) of the arc to the next vertex.
using WW.Math;

namespace WW.Cad.Model.Entities {
    public class DxfVertex2D {
        internal DxfVertex2D(Point2D position, double bulge) {
            Position = position;
            Bulge = bulge;
        }

        public Point2D Position { get; }
        internal double Bulge { get; }
    }
}
