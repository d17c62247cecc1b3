using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// What a result case means for design, read from the case that produced it.
    /// </summary>
    public static class ResultCaseExtensions
    {
        /// <summary>
        /// The design use of the case: that of its combination, or NoDesign for any other case.
        /// </summary>
        public static CombinationType ComboType(this ResultCase resultCase)
            => resultCase?.Parent is FactoredCombination combination ? combination.Type : CombinationType.NoDesign;

        /// <summary>True when the case comes from a seismic overstrength combination.</summary>
        public static bool IsOverstrength(this ResultCase resultCase)
            => resultCase?.Parent is FactoredCombination combination && combination.IsSeismicOS;
    }
}
