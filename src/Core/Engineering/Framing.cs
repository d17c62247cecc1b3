namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// What a member does in the structure; seismic and graph rules differ for each.
    /// </summary>
    public enum Framing
    {
        Beam,
        Column,
        Bracing
    }
}
