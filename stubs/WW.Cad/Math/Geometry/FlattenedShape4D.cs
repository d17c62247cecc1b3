// Stand-in for the outside DXF library, written from its callers: the IShape4D that the stand-in hands to graphics
// factories for circles, arcs and ellipses, already divided into the segments the drawing configuration asks for.
using System.Collections.Generic;

namespace WW.Math.Geometry {
    internal sealed class FlattenedShape4D : IShape4D {
        private readonly Polyline4D mPath;

        internal FlattenedShape4D(Polyline4D path) {
            mPath = path;
        }

        public IList<Polyline4D> ToPolylines4D(double epsilon) {
            var path = new Polyline4D { Closed = mPath.Closed };
            foreach (Vector4D v in mPath) {
                if (epsilon > 0 && path.Count > 0 && Distance(path[path.Count - 1], v) < epsilon) {
                    continue;
                }
                path.Add(v);
            }
            return new List<Polyline4D> { path };
        }

        private static double Distance(Vector4D a, Vector4D b) {
            Point3D p = (Point3D)a;
            Point3D q = (Point3D)b;
            return System.Math.Sqrt((p.X - q.X) * (p.X - q.X) + (p.Y - q.Y) * (p.Y - q.Y) + (p.Z - q.Z) * (p.Z - q.Z));
        }
    }
}
