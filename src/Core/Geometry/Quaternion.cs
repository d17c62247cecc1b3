using System;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A rotation in space held as a unit quaternion, built from Euler angles (radians): the turn
    /// about the global X axis is made first, then about Y, then about Z.
    /// </summary>
    public class Quaternion
    {
        /// <param name="xAngle">The turn about the X axis, radians.</param>
        /// <param name="yAngle">The turn about the Y axis, radians.</param>
        /// <param name="zAngle">The turn about the Z axis, radians.</param>
        public Quaternion(double xAngle, double yAngle, double zAngle)
        {
            double cx = Math.Cos(xAngle / 2), sx = Math.Sin(xAngle / 2);
            double cy = Math.Cos(yAngle / 2), sy = Math.Sin(yAngle / 2);
            double cz = Math.Cos(zAngle / 2), sz = Math.Sin(zAngle / 2);

            // q = qZ * qY * qX, so that qX acts first.
            mW = cz * cy * cx + sz * sy * sx;
            mX = cz * cy * sx - sz * sy * cx;
            mY = cz * sy * cx + sz * cy * sx;
            mZ = sz * cy * cx - cz * sy * sx;
        }

        private readonly double mW;
        private readonly double mX;
        private readonly double mY;
        private readonly double mZ;

        /// <summary>
        /// The point turned by this rotation about the origin.
        /// </summary>
        public Point3D Transform(Point3D p)
        {
            // v' = v + 2w (q x v) + 2 q x (q x v), with q the vector part.
            double tx = 2 * (mY * p.Z - mZ * p.Y);
            double ty = 2 * (mZ * p.X - mX * p.Z);
            double tz = 2 * (mX * p.Y - mY * p.X);
            return new Point3D(
                p.X + mW * tx + (mY * tz - mZ * ty),
                p.Y + mW * ty + (mZ * tx - mX * tz),
                p.Z + mW * tz + (mX * ty - mY * tx));
        }
    }
}
