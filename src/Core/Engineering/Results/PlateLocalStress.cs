namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Plate stresses in the plate's local axes.
    /// </summary>
    public enum PlateLocalStress
    {
        SigmaX,
        SigmaY,
        TauXY
    }
}
