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

        public IPoint3D StartPoint { get; }

        public IPoint3D EndPoint { get; }

        public Point3D MidPoint() => new Point3D((StartPoint.X + EndPoint.X) / 2, (StartPoint.Y + EndPoint.Y) / 2, (StartPoint.Z + EndPoint.Z) / 2);

        public static Line3D operator *(Line3D line, double factor) => new Line3D(line.StartPoint.WithMultiply(factor), line.EndPoint.WithMultiply(factor));
    }
}
