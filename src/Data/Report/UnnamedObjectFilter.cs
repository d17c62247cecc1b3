namespace IXRARIX.Data.Report
{
    /// <summary>
    /// Which objects without names of their own (loads) a report shows.
    /// </summary>
    public enum UnnamedObjectFilter
    {
        ShowAll,
        ShowSelected
    }
}
