namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// A third of a beam's length, each with its own stirrup spacing.
    /// </summary>
    public enum BeamRegion
    {
        Left,
        Center,
        Right
    }
}
