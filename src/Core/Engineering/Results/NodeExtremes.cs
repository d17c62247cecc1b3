/*
 * Builds extreme nodal displacements, rotations and reactions. It makes one summary of each kind
 * per non-null node result, then merges each kind through that summary's combining constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme nodal displacements, rotations and reactions over a set of node results.
    /// </summary>
    public class NodeExtremes
    {
        public NodeExtremes(IEnumerable<INodeResult> results)
        {
            var list = results.Where(r => r != null).ToList();
            // The list is materialised first because it is enumerated three times, once per kind.
            DisplacementResults = new GlobalDisplacementSummary(list.Select(r => new GlobalDisplacementSummary(r)));
            RotationResults = new GlobalRotationSummary(list.Select(r => new GlobalRotationSummary(r)));
            ReactionResults = new NodeReactionSummary(list.Select(r => new NodeReactionSummary(r)));
        }

        public GlobalDisplacementSummary DisplacementResults { get; }

        public GlobalRotationSummary RotationResults { get; }

        public NodeReactionSummary ReactionResults { get; }
    }
}
