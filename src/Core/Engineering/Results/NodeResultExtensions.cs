using System.Collections.Generic;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The list of nodal result kinds and their mapping to degrees of freedom.
    /// </summary>
    public static class NodeResultExtensions
    {
        /// <summary>All nodal result kinds, displacements first.</summary>
        public static IReadOnlyList<NodeResults> Results { get; } = new[]
        {
            NodeResults.DX, NodeResults.DY, NodeResults.DZ, NodeResults.RX, NodeResults.RY, NodeResults.RZ,
            NodeResults.FX, NodeResults.FY, NodeResults.FZ, NodeResults.MX, NodeResults.MY, NodeResults.MZ
        };

        /// <summary>True for the six displacements, false for the reactions.</summary>
        public static bool IsDisplacement(this NodeResults result) => (int)result < 6;

        /// <summary>The degree of freedom of a displacement or reaction.</summary>
        public static GlobalDOF DOF(this NodeResults result) => (GlobalDOF)((int)result % 6);
    }
}
