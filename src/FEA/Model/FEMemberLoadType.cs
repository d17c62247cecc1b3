namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// The kind of a member load: a point force, a point moment, a linearly varying distributed
    /// force (per unit length of the member), a thermal axial strain (α·ΔT, whole length), a
    /// thermal gradient across the section (α·dT/dy or α·dT/dz, whole length) or a linearly
    /// varying distributed moment (per unit length).
    /// </summary>
    public enum FEMemberLoadType
    {
        PointForce,
        PointMoment,
        Distributed,
        Thermal,
        ThermalGradient,
        DistributedMoment
    }
}
