namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Member displacements along its length: local (Dx, Dy, Dz) and global (GlobalDX..DZ).
    /// </summary>
    public enum MemberDisplacement
    {
        Dx,
        Dy,
        Dz,
        GlobalDX,
        GlobalDY,
        GlobalDZ
    }
}
