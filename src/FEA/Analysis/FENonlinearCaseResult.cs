using System.Collections.Generic;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// The results of a load case solved by NonlinearStaticAnalysis: those of the last solution
    /// (the member results belong to the iteration's copies of the members, in the same order),
    /// how many solutions it took, whether the full load converged, the load fraction the results
    /// are for (Scale, below 1 when only part of the load converged) and the solved catenary of
    /// each cable member.
    /// </summary>
    public class FENonlinearCaseResult : FECaseResult
    {
        internal FENonlinearCaseResult(FELoadCase loadCase, FECaseResult last, int iterations, bool converged, double scale,
                                       IReadOnlyDictionary<Member, CatenaryLength.Results> cables)
            : base(loadCase, last.Nodes, last.Members, last.Plates, last.Springs, last.Statics)
        {
            Iterations = iterations;
            Converged = converged;
            Scale = scale;
            Cables = cables;
        }

        public int Iterations { get; }

        public bool Converged { get; }

        public double Scale { get; }

        /// <summary>The catenary of each cable member (keyed by the model's member).</summary>
        public IReadOnlyDictionary<Member, CatenaryLength.Results> Cables { get; }
    }
}
