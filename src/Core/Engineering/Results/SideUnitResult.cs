namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Results per unit length along an area side: in-plane axial and shear forces, and the
    /// out-of-plane (flexural) shear and moment.
    /// </summary>
    public enum SideUnitResult
    {
        Axial,
        InplaneShear,
        FlexuralShear,
        FlexuralMoment
    }
}
