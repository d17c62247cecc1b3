namespace IXRARIX.Core.ShapeCalculator
{
    /// <summary>
    /// The elastic and overall section properties that SimpleProperties holds, one entry each.
    /// </summary>
    public enum Prop
    {
        Depth,
        Width,
        Perimeter,
        Weight,
        EBase,
        FyBase,
        Area,
        Ix,
        Iy,
        Ixy,
        rx,
        ry,
        SxPlus,
        SxMinus,
        SyPlus,
        SyMinus,
        CentroidX,
        CentroidY,
        I1,
        I2,
        PrincipalAngle,
        r1,
        r2,
        S1Plus,
        S1Minus,
        S2Plus,
        S2Minus,
        Ip,
        rp
    }
}
