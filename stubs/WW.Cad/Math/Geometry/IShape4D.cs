// Stand-in for the outside DXF library, written from its callers: a drawn curve that a graphics factory flattens
// into paths.
using System.Collections.Generic;

namespace WW.Math.Geometry {
    public interface IShape4D {
        /// <summary>
        /// The paths of the shape. With a positive epsilon, points closer than epsilon to the last point kept are
        /// dropped; zero or a negative epsilon keeps every point.
        /// </summary>
        IList<Polyline4D> ToPolylines4D(double epsilon);
    }
}
