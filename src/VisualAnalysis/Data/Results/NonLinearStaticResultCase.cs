using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// A static result case solved by iteration (one-way members or springs, P-delta); Scale and
    /// Iterations tell how far the iteration got.
    /// </summary>
    public class NonLinearStaticResultCase : ResultCase
    {
        public NonLinearStaticResultCase(IResultParent parent, string fullName, int iterations, bool converged)
            : base(parent, fullName, ResultCaseType.Static)
        {
            Iterations = iterations;
            Converged = converged;
            HasNonlinearElements = true;
        }

        /// <summary>The number of iterations performed.</summary>
        public int Iterations { get; }

        /// <summary>True when the iteration met its tolerances.</summary>
        public bool Converged { get; }
    }
}
