namespace IXRARIX.Core.Units
{
    /// <summary>
    /// The outcome of the last <see cref="Unit.parse(ETUnit, string, ETUnitRange, double, double)"/>, as
    /// <see cref="Unit.LastParseError"/> holds it: NONE when the text was read, otherwise why it was
    /// refused (the same kinds, in the same order, as <see cref="ETUnitError"/>).
    /// </summary>
    public enum ETUnitParseError
    {
        NONE,
        NOT_A_NUMBER,
        UNKNOWN_UNIT,
        NEGATIVE_VALUE,
        ZERO_VALUE,
        NOT_POSITIVE_VALUE,
        OUT_OF_RANGE
    }
}
