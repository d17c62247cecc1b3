using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// An axis-aligned box between two corners.
    /// </summary>
    public class Box3D : IBox3D
    {
        public Box3D(IPoint3D minimumPoint, IPoint3D maximumPoint)
        {
            MinimumPoint = minimumPoint;
            MaximumPoint = maximumPoint;
        }

        /// <summary>
        /// A box from its lowest corner and its sizes along X (width), Y (height) and Z (depth).
        /// </summary>
        public Box3D(IPoint3D minimumPoint, double width, double height, double depth)
        {
            MinimumPoint = new Point3D(minimumPoint);
            MaximumPoint = new Point3D(minimumPoint.X + width, minimumPoint.Y + height, minimumPoint.Z + depth);
        }

        public IPoint3D MinimumPoint { get; private set; }

        public IPoint3D MaximumPoint { get; private set; }

        /// <summary>
        /// True when the point lies inside the box or on its faces.
        /// </summary>
        public bool Includes(IPoint3D point)
        {
            return point.X >= MinimumPoint.X && point.X <= MaximumPoint.X &&
                   point.Y >= MinimumPoint.Y && point.Y <= MaximumPoint.Y &&
                   point.Z >= MinimumPoint.Z && point.Z <= MaximumPoint.Z;
        }

        /// <summary>
        /// Moves the box, keeping its sizes, so that its centre is at the point.
        /// </summary>
        public void SetCenter(IPoint3D center)
        {
            IPoint3D sizes = this.Sizes();
            MinimumPoint = new Point3D(center.X - sizes.X / 2, center.Y - sizes.Y / 2, center.Z - sizes.Z / 2);
            MaximumPoint = new Point3D(center.X + sizes.X / 2, center.Y + sizes.Y / 2, center.Z + sizes.Z / 2);
        }

        /// <summary>
        /// Sets the size along X, keeping the centre.
        /// </summary>
        public void SetWidth(double width) => setSize(0, width);

        /// <summary>
        /// Sets the size along Y, keeping the centre.
        /// </summary>
        public void SetHeight(double height) => setSize(1, height);

        /// <summary>
        /// Sets the size along Z, keeping the centre.
        /// </summary>
        public void SetDepth(double depth) => setSize(2, depth);

        private void setSize(int axis, double size)
        {
            Point3D min = new Point3D(MinimumPoint);
            Point3D max = new Point3D(MaximumPoint);
            double center = (min[axis] + max[axis]) / 2;
            min[axis] = center - size / 2;
            max[axis] = center + size / 2;
            MinimumPoint = min;
            MaximumPoint = max;
        }
    }
}
