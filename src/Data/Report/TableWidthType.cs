namespace IXRARIX.Data.Report
{
    /// <summary>
    /// How much of the page width a table occupies.
    /// </summary>
    public enum TableWidthType
    {
        Full,
        Half,
        Third
    }
}
