using System.Collections.Generic;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// The results of one load case, each list in model order (index = the item's Index), and
    /// the equilibrium check: applied loads against support and spring reactions.
    /// </summary>
    public class FECaseResult
    {
        internal FECaseResult(FELoadCase loadCase, IReadOnlyList<FENodeResult> nodes, IReadOnlyList<FEMemberResult> members,
                              IReadOnlyList<FEPlateResult> plates, IReadOnlyList<FESpringResult> springs, StaticsCheck statics)
        {
            LoadCase = loadCase;
            Nodes = nodes;
            Members = members;
            Plates = plates;
            Springs = springs;
            Statics = statics;
        }

        public FELoadCase LoadCase { get; }

        public IReadOnlyList<FENodeResult> Nodes { get; }

        public IReadOnlyList<FEMemberResult> Members { get; }

        public IReadOnlyList<FEPlateResult> Plates { get; }

        public IReadOnlyList<FESpringResult> Springs { get; }

        public StaticsCheck Statics { get; }
    }
}
