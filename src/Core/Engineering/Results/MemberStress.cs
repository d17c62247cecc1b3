namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Member normal stresses (tension positive). Fa is axial; Fbpz/Fbmz are the bending stresses
    /// of My at the +z/-z fibres; Fbpy/Fbmy those of Mz at the +y/-y fibres; Fc.. are the combined
    /// stresses at the four section corners (for example Fcpzmy at +z, -y) and Fcmax/Fcmin their
    /// extremes.
    /// </summary>
    public enum MemberStress
    {
        Fa,
        Fbpz,
        Fbmz,
        Fbpy,
        Fbmy,
        Fcpzpy,
        Fcpzmy,
        Fcmzpy,
        Fcmzmy,
        Fcmax,
        Fcmin
    }
}
