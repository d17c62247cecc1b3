namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// The global axes.
    /// </summary>
    public enum Cartesian
    {
        X,
        Y,
        Z
    }
}
