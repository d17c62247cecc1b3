/*
 * Read-only point in 3D space with X, Y and Z coordinates.
 */
namespace IXRARIX.Core.Interfaces
{
    public interface IPoint3D
    {
        double X { get; }

        double Y { get; }

        double Z { get; }
    }
}
