namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The direction a member load acts in: global forces and moments, or forces and moments
    /// along the member's local axes. StrainAxial is an imposed axial strain.
    /// </summary>
    public enum MemberLoadDirection
    {
        ForceGlobalX,
        ForceGlobalY,
        ForceGlobalZ,
        MomentGlobalX,
        MomentGlobalY,
        MomentGlobalZ,
        AxialForce,
        ShearLocalY,
        ShearLocalZ,
        Torsion,
        MomentLocalY,
        MomentLocalZ,
        StrainAxial
    }
}
