namespace IXRARIX.VisualAnalysis.Controls
{
    /// <summary>
    /// Where a report listed in the report tree comes from.
    /// </summary>
    public enum Category
    {
        /// <summary>A report saved in the project (.vap) file.</summary>
        ProjectType,
        /// <summary>A style the user saved on this machine.</summary>
        CustomerType,
        /// <summary>A built-in style.</summary>
        IXRARIXType
    }
}
