namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The kind of a member load. The first seven values follow UIMemberLoad.UILoadTypes, which
    /// is cast to this type. Concentrated and Trapezoidal are other names of SinglePoint and Linear.
    /// </summary>
    public enum MemberLoadType
    {
        SinglePoint,
        Uniform,
        Linear,
        TempChange,
        TempGradient,
        WindOnIce,
        IceWeight,

        Concentrated = SinglePoint,
        Trapezoidal = Linear
    }
}
