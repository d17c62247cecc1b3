using System;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A box turned in space (see <see cref="IOrientedBox"/>), which can be moved, resized and turned, tells whether a point
    /// lies inside it, and is saved with Write and Read.
    /// </summary>
    public class OrientedBox : IOrientedBox
    {
        private Point3D mCenter;
        private Point3D mExtents;
        private Point3D mAngles;

        /// <summary>
        /// An empty box at the origin.
        /// </summary>
        public OrientedBox()
            : this(new Point3D(), new Point3D(), null)
        {
        }

        /// <summary>
        /// The box around an axis-aligned box, not turned.
        /// </summary>
        public OrientedBox(IBox3D box)
            : this(box.Center(), box.Sizes(), null)
        {
        }

        /// <summary>
        /// A copy of another oriented box.
        /// </summary>
        public OrientedBox(IOrientedBox box)
            : this(box.Center, box.Extents, box.OrientationAngles)
        {
        }

        /// <summary>
        /// A box centred on the point with the given sizes, turned by the angles (radians about X, Y, Z; null for none).
        /// </summary>
        public OrientedBox(IPoint3D center, IPoint3D extents, IPoint3D orientationAngles)
        {
            mCenter = new Point3D(center);
            mExtents = new Point3D(extents);
            mAngles = orientationAngles == null ? new Point3D() : new Point3D(orientationAngles);
        }

        public IPoint3D Center
        {
            get { return mCenter; }
            set { mCenter = new Point3D(value); }
        }

        public IPoint3D Extents => mExtents;

        public double Width => mExtents.X;

        public double Height => mExtents.Y;

        public double Depth => mExtents.Z;

        public IPoint3D OrientationAngles
        {
            get { return mAngles; }
            set { mAngles = value == null ? new Point3D() : new Point3D(value); }
        }

        /// <summary>
        /// Takes the centre, sizes and angles of another box.
        /// </summary>
        public void Copy(IOrientedBox box)
        {
            mCenter = new Point3D(box.Center);
            mExtents = new Point3D(box.Extents);
            mAngles = new Point3D(box.OrientationAngles);
        }

        /// <summary>
        /// Moves the box to a new centre with new sizes; the angles are kept.
        /// </summary>
        public void MoveTo(IPoint3D center, IPoint3D extents)
        {
            mCenter = new Point3D(center);
            mExtents = new Point3D(extents);
        }

        /// <summary>
        /// True when the point lies inside the box or on its faces: the point, taken relative to the centre and turned
        /// back by the box's rotation, is within half the sizes along each of the box's axes.
        /// </summary>
        public bool Includes(IPoint3D point)
        {
            double x = point.X - mCenter.X;
            double y = point.Y - mCenter.Y;
            double z = point.Z - mCenter.Z;

            // The box is turned about X, then Y, then Z; undo it in the reverse order.
            rotate(ref x, ref y, -mAngles.Z);
            rotate(ref z, ref x, -mAngles.Y);
            rotate(ref y, ref z, -mAngles.X);

            const double tolerance = 1e-9;
            return Math.Abs(x) <= mExtents.X / 2 + tolerance &&
                   Math.Abs(y) <= mExtents.Y / 2 + tolerance &&
                   Math.Abs(z) <= mExtents.Z / 2 + tolerance;
        }

        /// <summary>
        /// Turns the coordinate pair (a, b) by the angle, a towards b.
        /// </summary>
        private static void rotate(ref double a, ref double b, double angle)
        {
            if (angle == 0.0)
                return;
            double c = Math.Cos(angle);
            double s = Math.Sin(angle);
            double na = a * c - b * s;
            double nb = a * s + b * c;
            a = na;
            b = nb;
        }

        const int cVersion = 1;

        public void Write(BinaryWriter stream)
        {
            stream.Write(cVersion);
            foreach (var p in new[] { mCenter, mExtents, mAngles })
            {
                stream.Write(p.X);
                stream.Write(p.Y);
                stream.Write(p.Z);
            }
            stream.Write(cVersion);
        }

        public void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "OrientedBox", cVersion);
            mCenter = readPoint(stream);
            mExtents = readPoint(stream);
            mAngles = readPoint(stream);
            ReadFile.DoubleCheckVersion(stream, version);
        }

        private static Point3D readPoint(BinaryReader stream)
        {
            double x = stream.ReadDouble();
            double y = stream.ReadDouble();
            double z = stream.ReadDouble();
            return new Point3D(x, y, z);
        }
    }
}
