namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Text, length and points of an <see cref="ILine3D"/>.
    /// </summary>
    public static class ILine3DExtensions
    {
        /// <summary>
        /// "(x1, y1, z1) - (x2, y2, z2)": the start and end points as <see cref="IPoint3DExtensions.Print(IPoint3D)"/> writes them.
        /// </summary>
        public static string PrintLine(this ILine3D line) => line.StartPoint.Print() + " - " + line.EndPoint.Print();

        /// <summary>
        /// The point at the ratio along the line: 0 at its start, 1 at its end.
        /// </summary>
        public static Geometry.Point3D PointAtRatio(this ILine3D line, double ratio)
            => new Geometry.Point3D(line.StartPoint.X + ratio * (line.EndPoint.X - line.StartPoint.X),
                                    line.StartPoint.Y + ratio * (line.EndPoint.Y - line.StartPoint.Y),
                                    line.StartPoint.Z + ratio * (line.EndPoint.Z - line.StartPoint.Z));

        /// <summary>
        /// The point of the infinite line through the line's ends nearest the point (the foot of
        /// the perpendicular); the start point when the line has no length.
        /// </summary>
        public static Geometry.Point3D InfiniteLineIntersectionPoint(this ILine3D line, IPoint3D point)
        {
            double dx = line.EndPoint.X - line.StartPoint.X, dy = line.EndPoint.Y - line.StartPoint.Y, dz = line.EndPoint.Z - line.StartPoint.Z;
            double length2 = dx * dx + dy * dy + dz * dz;
            if (length2 == 0)
                return new Geometry.Point3D(line.StartPoint.X, line.StartPoint.Y, line.StartPoint.Z);
            double t = ((point.X - line.StartPoint.X) * dx + (point.Y - line.StartPoint.Y) * dy + (point.Z - line.StartPoint.Z) * dz) / length2;
            return line.PointAtRatio(t);
        }

        extension(ILine3D line)
        {
            /// <summary>
            /// The distance from the start to the end.
            /// </summary>
            public double Length => System.Math.Sqrt(line.StartPoint.DistanceSquaredTo(line.EndPoint));
        }
    }
}
