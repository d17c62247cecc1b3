namespace IXRARIX.Design.Members
{
    /// <summary>
    /// How a deflection limit is given. SpanRatio limits the member's deflection relative to the
    /// line between its ends to span / value (360 for L/360); TotalSpanRatio does the same with
    /// the displacements of its end nodes included; Deflection gives the largest deflection as a
    /// length, for when the span is not the member's length.
    /// </summary>
    public enum DeflectionType
    {
        SpanRatio,
        TotalSpanRatio,
        Deflection
    }
}
