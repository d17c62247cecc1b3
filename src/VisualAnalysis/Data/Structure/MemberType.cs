namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// The kind of a member: an ordinary beam element or a rigid link.
    /// </summary>
    public enum MemberType
    {
        BEAM,
        RIGID_LINK
    }
}
