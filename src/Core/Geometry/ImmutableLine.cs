using System;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A line between two points fixed when it is made (the points are copied). X, Y and Z give the run from the start
    /// point to the end point, so the line also serves as its own direction vector.
    /// </summary>
    public class ImmutableLine : ILine3D, IVector3D
    {
        private readonly Point3D mStart;
        private readonly Point3D mEnd;

        public ImmutableLine(IPoint3D startPoint, IPoint3D endPoint)
        {
            mStart = new Point3D(startPoint);
            mEnd = new Point3D(endPoint);
            Length = Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public IPoint3D StartPoint => mStart;

        public IPoint3D EndPoint => mEnd;

        /// <summary>
        /// The run along X from the start to the end point.
        /// </summary>
        public double X => mEnd.X - mStart.X;

        public double Y => mEnd.Y - mStart.Y;

        public double Z => mEnd.Z - mStart.Z;

        /// <summary>
        /// The distance between the end points.
        /// </summary>
        public double Length { get; }
    }
}
