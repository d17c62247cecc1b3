using IXRARIX.Core.Geometry;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Sizes and centre of every <see cref="IBox3D"/>: width along X, height along Y, depth along Z.
    /// </summary>
    public static class IBox3DExtensions
    {
        /// <summary>
        /// The box's extents (maximum − minimum corner) as a new point.
        /// </summary>
        public static Point3D Sizes(this IBox3D box) => box.MaximumPoint.WithSubtract(box.MinimumPoint);

        public static double Width(this IBox3D box) => box.MaximumPoint.X - box.MinimumPoint.X;

        public static double Height(this IBox3D box) => box.MaximumPoint.Y - box.MinimumPoint.Y;

        public static double Depth(this IBox3D box) => box.MaximumPoint.Z - box.MinimumPoint.Z;

        /// <summary>
        /// The point halfway between the corners.
        /// </summary>
        public static Point3D Center(this IBox3D box) =>
            new Point3D((box.MinimumPoint.X + box.MaximumPoint.X) / 2, (box.MinimumPoint.Y + box.MaximumPoint.Y) / 2, (box.MinimumPoint.Z + box.MaximumPoint.Z) / 2);
    }
}
