namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The global direction a load source acts in (see LoadSourceExtensions.SourceDirection):
    /// along one axis, diagonally in the XY or YZ plane, or none for a source without a direction.
    /// </summary>
    public enum LSDirection
    {
        LSD_None,
        LSD_X,
        LSD_Y,
        LSD_Z,
        LSD_XY,
        LSD_YZ
    }
}
