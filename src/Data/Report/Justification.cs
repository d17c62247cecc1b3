namespace IXRARIX.Data.Report
{
    /// <summary>
    /// How the text of a table column is aligned.
    /// </summary>
    public enum Justification
    {
        Left,
        Center,
        Right
    }
}
