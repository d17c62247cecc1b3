namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// A point that has a name, such as a node or an area vertex.
    /// </summary>
    public interface INamedPoint : IPoint3D
    {
        string Name { get; }
    }
}
