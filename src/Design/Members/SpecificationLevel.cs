namespace IXRARIX.Design.Members
{
    /// <summary>
    /// How a design code checks members: by factored loads against reduced capacities (strength,
    /// LRFD) or by service loads against allowable capacities (allowable, ASD). It picks the
    /// combinations a design group is checked with.
    /// </summary>
    public enum SpecificationLevel
    {
        Strength,
        Allowable
    }
}
