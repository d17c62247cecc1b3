/*
 * Read-only 3D line segment given by its start and end points.
 */
namespace IXRARIX.Core.Interfaces
{
    public interface ILine3D
    {
        IPoint3D StartPoint { get; }

        IPoint3D EndPoint { get; }
    }
}
