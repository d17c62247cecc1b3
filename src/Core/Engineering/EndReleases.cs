using System;

namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// A member's end releases, one flag per force at each end (1 = start, 2 = end). The named
    /// sets are the usual connections: SimpleConnect releases both ends' bending, Simple_Rigid
    /// only the start's, Rigid_Simple only the end's.
    /// </summary>
    [Flags]
    public enum EndReleases
    {
        None = 0,
        Fx1 = 1 << 0,
        Fy1 = 1 << 1,
        Fz1 = 1 << 2,
        Mx1 = 1 << 3,
        My1 = 1 << 4,
        Mz1 = 1 << 5,
        Fx2 = 1 << 6,
        Fy2 = 1 << 7,
        Fz2 = 1 << 8,
        Mx2 = 1 << 9,
        My2 = 1 << 10,
        Mz2 = 1 << 11,
        Simple_Rigid = My1 | Mz1,
        Rigid_Simple = My2 | Mz2,
        SimpleConnect = Simple_Rigid | Rigid_Simple
    }
}
