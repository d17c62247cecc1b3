namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// The member stiffnesses that a factor can scale.
    /// </summary>
    public enum MemberStiffness
    {
        Axial,
        Torsion,
        WeakBending,
        StrongBending
    }
}
