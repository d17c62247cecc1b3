namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Internal member forces in the member's local axes: axial force, shears and moments.
    /// </summary>
    public enum MemberForce
    {
        Fx,
        Vy,
        Vz,
        Mx,
        My,
        Mz
    }
}
