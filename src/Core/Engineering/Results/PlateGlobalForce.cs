namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Plate moments per unit length transformed to the global axes, and the transverse shear
    /// flow as a global vector.
    /// </summary>
    public enum PlateGlobalForce
    {
        MomentX,
        MomentY,
        MomentZ,
        MomentXY,
        ShearX,
        ShearY,
        ShearZ
    }
}
