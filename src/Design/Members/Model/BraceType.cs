namespace IXRARIX.Design.Members.Model
{
    /// <summary>
    /// How a member is braced at one of its brace locations between its ends: not at all (only
    /// its ends hold it), where other members frame into it, or continuously (e.g. by a deck).
    /// </summary>
    public enum BraceType
    {
        None,
        AtIntersections,
        Continuous
    }
}
