namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Plate displacements: global translations and the translation normal to the plate.
    /// </summary>
    public enum PlateDisplacement
    {
        GlobalX,
        GlobalY,
        GlobalZ,
        LocalZ
    }
}
