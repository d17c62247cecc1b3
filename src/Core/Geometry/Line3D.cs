using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A straight segment from a start point to an end point.
    /// </summary>
    public class Line3D : ILine3D
    {
        public Line3D(IPoint3D startPoint, IPoint3D endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        /// <summary>
        /// The segment of the length that starts at the point and runs along the direction.
        /// </summary>
        public Line3D(IVector3D direction, IPoint3D through, double length)
        {
            double size = System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y + direction.Z * direction.Z);
            double f = size == 0 ? 0 : length / size;
            StartPoint = new Point3D(through.X, through.Y, through.Z);
            EndPoint = new Point3D(through.X + f * direction.X, through.Y + f * direction.Y, through.Z + f * direction.Z);
        }

        public IPoint3D StartPoint { get; }

        public IPoint3D EndPoint { get; }

        public Point3D MidPoint() => new Point3D((StartPoint.X + EndPoint.X) / 2, (StartPoint.Y + EndPoint.Y) / 2, (StartPoint.Z + EndPoint.Z) / 2);

        public static Line3D operator *(Line3D line, double factor) => new Line3D(line.StartPoint.WithMultiply(factor), line.EndPoint.WithMultiply(factor));
    }
}
