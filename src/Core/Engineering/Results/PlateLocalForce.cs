namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Plate bending results per unit length in the plate's local axes.
    /// </summary>
    public enum PlateLocalForce
    {
        MomentX,
        MomentY,
        MomentXY,
        ShearX,
        ShearY
    }
}
