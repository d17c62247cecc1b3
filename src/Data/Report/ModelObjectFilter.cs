namespace IXRARIX.Data.Report
{
    /// <summary>
    /// Which named objects of a kind a report shows.
    /// </summary>
    public enum ModelObjectFilter
    {
        ShowAll,
        ShowSelected,
        /// <summary>Only those whose name matches the report's name filter for the kind.</summary>
        ShowNameMatch
    }
}
