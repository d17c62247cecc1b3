namespace IXRARIX.Core.Units
{
    /// <summary>
    /// Whether a shown value is followed by its unit name ("12 ft") or not ("12").
    /// </summary>
    public enum ETShowUnit
    {
        NO_UNIT,
        SHOW_UNIT
    }
}
