namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Plate stress tensor components in the global axes.
    /// </summary>
    public enum PlateGlobalStress
    {
        SigmaX,
        SigmaY,
        SigmaZ,
        TauXY,
        TauYZ,
        TauZX
    }
}
