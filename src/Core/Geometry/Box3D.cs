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

        public IPoint3D MinimumPoint { get; }

        public IPoint3D MaximumPoint { get; }
    }
}
