namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// Where a set of longitudinal beam bars lies: continuous top and bottom bars, extra top bars
    /// over the left and right thirds, extra bottom bars over the center third, and side (torsion)
    /// bars on each face. The numbers are saved in project files.
    /// </summary>
    public enum BeamBarLocation
    {
        TopLeft,
        TopContinuous,
        TopRight,
        BottomContinuous,
        BottomCenter,
        Side
    }
}
