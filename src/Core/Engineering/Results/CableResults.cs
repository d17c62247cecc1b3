namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Values along a cable: tension force and stress, and global displacements.
    /// </summary>
    public enum CableResults
    {
        Force,
        Stress,
        GlobalDX,
        GlobalDY,
        GlobalDZ
    }
}
