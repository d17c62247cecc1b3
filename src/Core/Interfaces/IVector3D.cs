namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// A direction or offset in space, read-only.
    /// </summary>
    public interface IVector3D
    {
        double X { get; }

        double Y { get; }

        double Z { get; }
    }
}
