using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A box that may be turned in space: its centre, its sizes along its own axes and the angles (radians) it is
    /// turned by about X, then Y, then Z.
    /// </summary>
    public interface IOrientedBox
    {
        IPoint3D Center { get; }

        /// <summary>
        /// The sizes along the box's own axes: X = <see cref="Width"/>, Y = <see cref="Height"/>, Z = <see cref="Depth"/>.
        /// </summary>
        IPoint3D Extents { get; }

        double Width { get; }

        double Height { get; }

        double Depth { get; }

        /// <summary>
        /// The rotations (radians) about the global X, Y and Z axes, applied in that order.
        /// </summary>
        IPoint3D OrientationAngles { get; }
    }
}
