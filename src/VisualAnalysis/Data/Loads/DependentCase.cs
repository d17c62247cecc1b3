namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A case a result-superposition case adds up: its name, its kind ("Service Case",
    /// "Combination", ...) and the factor on its results. Immutable.
    /// </summary>
    public class DependentCase
    {
        public DependentCase(string caseName, string resultType, double factor)
        {
            CaseName = caseName;
            ResultType = resultType;
            Factor = factor;
        }

        public string CaseName { get; }

        public string ResultType { get; }

        public double Factor { get; }

        public DependentCase WithFactor(double factor) => new DependentCase(CaseName, ResultType, factor);

        /// <summary>
        /// The same case (name and kind), whatever the factor.
        /// </summary>
        public bool IsSameAs(DependentCase other) => other != null && other.CaseName == CaseName && other.ResultType == ResultType;
    }
}
