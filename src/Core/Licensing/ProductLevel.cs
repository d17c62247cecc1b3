// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the levels a licence unlocks.

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// The level of the product a licence unlocks, from analysis only up to advanced.
    /// </summary>
    public enum ProductLevel
    {
        AnalysisOnly,
        TwoDDesign,
        FullDesign,
        Advanced
    }
}
