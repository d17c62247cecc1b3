// Stand-in for the outside DXF library, written from its callers: a point in a plane (2D polyline vertices).
namespace WW.Math {
    public struct Point2D {
        public Point2D(double x, double y) {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }
}
