namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// How the modal responses of a response-spectrum case are combined: complete quadratic
    /// combination or square root of the sum of the squares.
    /// </summary>
    public enum ResponseAnalysisMethod
    {
        CQC_Method,
        SRSS_Method
    }
}
