using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// What an optimization of a design group found: the sections that work, best first, or why
    /// it could not run.
    /// </summary>
    public class OptimizationResultSet
    {
        public OptimizationResultSet(IEnumerable<OptimizationResult> results)
        {
            Results = results.ToImmutableList();
        }

        public OptimizationResultSet(string error)
        {
            Results = ImmutableList<OptimizationResult>.Empty;
            Error = error;
        }

        public IReadOnlyList<OptimizationResult> Results { get; }

        /// <summary>
        /// Why the optimization could not run, or null.
        /// </summary>
        public string Error { get; }
    }
}
