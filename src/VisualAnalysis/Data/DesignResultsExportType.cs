namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Which results a project hands to the design tools: those of each service case, which needs
    /// every service case analyzed, or those of the factored load combinations, preferable when the
    /// model has P-Delta or nonlinear elements.
    /// </summary>
    public enum DesignResultsExportType
    {
        ServiceResults,
        CombinationResults
    }
}
