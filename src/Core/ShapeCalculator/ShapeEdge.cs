using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;

namespace IXRARIX.Core.ShapeCalculator
{
    /// <summary>
    /// One edge of a section outline, walked from its start to its end: a straight line, or a
    /// circular arc about a centre that turns as its Sweep says. Outlines are walked
    /// counterclockwise and holes clockwise, so the material lies on the left of every edge.
    /// Points along the edge are found by a parameter u that runs from 0 at the start to 1 at the end.
    /// </summary>
    public class ShapeEdge
    {
        private readonly Point3D mStart;
        private readonly Point3D mEnd;
        /// <summary>
        /// Null for a straight edge.
        /// </summary>
        private readonly Point3D mCenter;
        private readonly double mRadius;
        private readonly double mStartAngle;
        /// <summary>
        /// Signed turn from start to end, in radians: positive counterclockwise.
        /// </summary>
        private readonly double mTurn;

        public ShapeEdge(Point3D start, Point3D end)
        {
            mStart = start;
            mEnd = end;
        }

        public ShapeEdge(Point3D start, Point3D end, Point3D center, Sweep sweep)
            : this(start, end)
        {
            mCenter = center;
            mRadius = Math.Sqrt(Math.Pow(start.X - center.X, 2) + Math.Pow(start.Y - center.Y, 2));
            mStartAngle = Math.Atan2(start.Y - center.Y, start.X - center.X);
            double turn = Math.Atan2(end.Y - center.Y, end.X - center.X) - mStartAngle;
            if (sweep == Sweep.Clockwise)
                turn = -turn;
            turn = (turn % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
            mTurn = sweep == Sweep.Clockwise ? -turn : turn;
        }

        public Point3D Start => mStart;

        public Point3D End => mEnd;

        public bool IsArc => mCenter != null;

        public double Length => IsArc ? mRadius * Math.Abs(mTurn) : Math.Sqrt(Math.Pow(mEnd.X - mStart.X, 2) + Math.Pow(mEnd.Y - mStart.Y, 2));

        /// <summary>
        /// The angle an arc turns through, in radians (0 for a straight edge).
        /// </summary>
        public double Turn => Math.Abs(mTurn);

        /// <summary>
        /// The point at parameter u and its rate of change with u.
        /// </summary>
        public void At(double u, out double x, out double y, out double dx, out double dy)
        {
            if (!IsArc)
            {
                dx = mEnd.X - mStart.X;
                dy = mEnd.Y - mStart.Y;
                x = mStart.X + u * dx;
                y = mStart.Y + u * dy;
                return;
            }
            double angle = mStartAngle + u * mTurn;
            x = mCenter.X + mRadius * Math.Cos(angle);
            y = mCenter.Y + mRadius * Math.Sin(angle);
            dx = -mRadius * mTurn * Math.Sin(angle);
            dy = mRadius * mTurn * Math.Cos(angle);
        }

        /// <summary>
        /// The parameters strictly between 0 and 1 where the edge crosses the line x = value
        /// (vertical) or y = value.
        /// </summary>
        public IEnumerable<double> Crossings(bool vertical, double value)
        {
            if (!IsArc)
            {
                double from = vertical ? mStart.X : mStart.Y;
                double to = vertical ? mEnd.X : mEnd.Y;
                double u = (value - from) / (to - from);
                return u > 0 && u < 1 ? new[] { u } : Enumerable.Empty<double>();
            }
            double s = (value - (vertical ? mCenter.X : mCenter.Y)) / mRadius;
            if (mRadius == 0 || Math.Abs(s) > 1)
                return Enumerable.Empty<double>();
            // cos(angle) = s on a vertical line, sin(angle) = s on a horizontal one.
            double a = vertical ? Math.Acos(s) : Math.Asin(s);
            double b = vertical ? -a : Math.PI - a;
            return ParametersAt(a).Concat(ParametersAt(b)).Where(u => u > 0 && u < 1);
        }

        /// <summary>
        /// The largest value of x * dirX + y * dirY over the edge.
        /// </summary>
        public double Extent(double dirX, double dirY)
        {
            double extent = Math.Max(mStart.X * dirX + mStart.Y * dirY, mEnd.X * dirX + mEnd.Y * dirY);
            if (IsArc && ParametersAt(Math.Atan2(dirY, dirX)).Any())
                extent = mCenter.X * dirX + mCenter.Y * dirY + mRadius * Math.Sqrt(dirX * dirX + dirY * dirY);
            return extent;
        }

        /// <summary>
        /// The parameters in [0, 1] at which an arc points at the given angle from its centre.
        /// </summary>
        private IEnumerable<double> ParametersAt(double angle)
        {
            if (mTurn == 0)
                yield break;
            for (int k = -2; k <= 2; k++)
            {
                double u = (angle + 2 * Math.PI * k - mStartAngle) / mTurn;
                if (u >= 0 && u <= 1)
                    yield return u;
            }
        }
    }
}
