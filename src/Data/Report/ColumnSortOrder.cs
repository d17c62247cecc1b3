namespace IXRARIX.Data.Report
{
    /// <summary>
    /// The order rows are sorted in by a table's sort column.
    /// </summary>
    public enum ColumnSortOrder
    {
        Ascending,
        Descending
    }
}
