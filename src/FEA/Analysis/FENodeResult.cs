using IXRARIX.Core.Engineering;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// A node's results in one load case, global axes: displacements and support reactions (zero
    /// where the node is not fixed; spring forces are reported by FESpringResult).
    /// </summary>
    public class FENodeResult
    {
        private readonly double[] mDisplacements;
        private readonly double[] mReactions;

        internal FENodeResult(FENode node, double[] displacements, double[] reactions)
        {
            Node = node;
            mDisplacements = displacements;
            mReactions = reactions;
        }

        public FENode Node { get; }

        public double Displacement(GlobalDOF dof) => mDisplacements[(int)dof];

        public double Reaction(GlobalDOF dof) => mReactions[(int)dof];
    }
}
