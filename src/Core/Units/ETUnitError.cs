namespace IXRARIX.Core.Units
{
    /// <summary>
    /// The outcome of <see cref="Unit.parse"/>: the text was read, or why it was refused.
    /// </summary>
    public enum ETUnitError
    {
        NO_UNIT_ERROR,
        NOT_A_NUMBER_ERROR,
        UNKNOWN_UNIT_ERROR,
        NEGATIVE_VALUE_ERROR,
        ZERO_VALUE_ERROR,
        NOT_POSITIVE_VALUE_ERROR,
        OUT_OF_RANGE_ERROR
    }
}
