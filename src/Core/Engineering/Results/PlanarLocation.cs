namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Where on a plate a result is read: its centroid or one of its corner nodes.
    /// </summary>
    public enum PlanarLocation
    {
        Centroid,
        Node1,
        Node2,
        Node3,
        Node4
    }
}
