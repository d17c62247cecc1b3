// Stand-in for the outside DXF library, written from its callers: the points of one drawn path, open or closed
// (a closed path does not repeat its first point at the end).
using System.Collections.Generic;

namespace WW.Math.Geometry {
    public class Polyline4D : List<Vector4D> {
        public bool Closed { get; set; }
    }
}
