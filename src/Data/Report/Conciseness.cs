namespace IXRARIX.Data.Report
{
    /// <summary>
    /// How much of a design check a design table shows: one row per member (Summary), one row per
    /// member and check type (Typical), or every check (Verbose).
    /// </summary>
    public enum Conciseness
    {
        Summary,
        Typical,
        Verbose
    }
}
