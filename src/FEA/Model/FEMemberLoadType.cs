namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// The kind of a member load: a point force, a point moment, a linearly varying distributed
    /// force (per unit length of the member) or a thermal axial strain (α·ΔT, whole length).
    /// </summary>
    public enum FEMemberLoadType
    {
        PointForce,
        PointMoment,
        Distributed,
        Thermal
    }
}
