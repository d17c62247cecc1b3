using System;

namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// The restrained degrees of freedom of a support, one flag each. X/Y/Z and UDX/UDY/UDZ are
    /// other names of the translations, XX/YY/ZZ and RDX/RDY/RDZ of the rotations.
    /// </summary>
    [Flags]
    public enum SupportDOFs
    {
        Free = 0,
        DX = 1,
        DY = 2,
        DZ = 4,
        RX = 8,
        RY = 16,
        RZ = 32,
        Pinned = DX | DY | DZ,
        Fixed = Pinned | RX | RY | RZ,
        X = DX,
        Y = DY,
        Z = DZ,
        XX = RX,
        YY = RY,
        ZZ = RZ,
        UDX = DX,
        UDY = DY,
        UDZ = DZ,
        RDX = RX,
        RDY = RY,
        RDZ = RZ
    }
}
