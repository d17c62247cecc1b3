namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// In-plane principal stresses, the maximum in-plane shear and the von Mises stress.
    /// </summary>
    public enum PlatePrincipalStress
    {
        MaxPrincipal,
        MinPrincipal,
        TauPrincipal,
        VonMises
    }
}
