namespace IXRARIX.Core.Units
{
    /// <summary>
    /// The values <see cref="Unit.parse"/> accepts for a quantity. SPECIFIED_RANGE takes its limits
    /// from the caller (the two numbers of a UnitsAttribute).
    /// </summary>
    public enum ETUnitRange
    {
        ANY_VALUE,
        NOT_NEGATIVE_VALUE,
        NOT_ZERO_VALUE,
        POSITIVE_VALUE,
        SPECIFIED_RANGE
    }
}
