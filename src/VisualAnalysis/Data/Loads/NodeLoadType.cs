namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// What a nodal load applies: a force, a moment, a settlement (support displacement) or a
    /// support rotation, each along a global axis. The values come in groups of three (X, Y, Z),
    /// so (int)type / 3 gives the kind and (int)type % 3 the axis.
    /// </summary>
    public enum NodeLoadType
    {
        ForceX,
        ForceY,
        ForceZ,
        MomentX,
        MomentY,
        MomentZ,
        SettlementX,
        SettlementY,
        SettlementZ,
        RotationX,
        RotationY,
        RotationZ
    }
}
