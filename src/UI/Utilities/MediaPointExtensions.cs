using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Turns the program's points into WPF 3-D points and back, for drawing and hit testing.
    /// </summary>
    public static class MediaPointExtensions
    {
        /// <summary>
        /// The point as a WPF 3-D point (same coordinates).
        /// </summary>
        public static System.Windows.Media.Media3D.Point3D ToMediaPoint3D(this IPoint3D point)
        {
            return new System.Windows.Media.Media3D.Point3D(point.X, point.Y, point.Z);
        }

        /// <summary>
        /// The WPF 3-D point as the program's point (same coordinates).
        /// </summary>
        public static IXRARIX.Core.Geometry.Point3D ToIXRARIXPoint3D(this System.Windows.Media.Media3D.Point3D point)
        {
            return new IXRARIX.Core.Geometry.Point3D(point.X, point.Y, point.Z);
        }
    }
}
