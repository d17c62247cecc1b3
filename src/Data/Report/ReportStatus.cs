namespace IXRARIX.Data.Report
{
    /// <summary>
    /// Where a report comes from, which decides where it is saved and who may change it.
    /// </summary>
    public enum ReportStatus
    {
        /// <summary>Made by the program (a new, unsaved report, or one for a tool such as the find tool).</summary>
        SystemReport,
        /// <summary>Saved in the project file.</summary>
        ProjectReport,
        /// <summary>A style the user saved on this machine.</summary>
        CustomerStyle,
        /// <summary>A built-in style; it cannot be overwritten or removed.</summary>
        IXRARIXStyle
    }
}
