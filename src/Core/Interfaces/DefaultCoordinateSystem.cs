namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// How coordinates are entered and shown: cartesian, cylindrical (polar) about one global axis,
    /// or spherical.
    /// </summary>
    public enum DefaultCoordinateSystem
    {
        Cartesian,
        PolarX,
        PolarY,
        PolarZ,
        Spherical
    }
}
