namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Marks a cross section whose properties come from analysing its own outline.
    /// </summary>
    public interface IAnalysisBlob
    {
    }
}
