/*
 * Holds extreme global support reactions. For one node, each of the six reaction components
 * becomes a ResultRange tagged with the node name. Several summaries are merged component by
 * component through GlobalDisplacementSummary.Envelope. Forces use FORCE_UNIT and moments
 * MOMENT_UNIT in both paths.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme global reactions of a node or of several summaries together.
    /// </summary>
    public class NodeReactionSummary
    {
        public NodeReactionSummary(INodeResult result)
        {
            // Reaction is queried per global degree of freedom, and the translational ones DX, DY
            // and DZ give the forces; result must not be null.
            FX = new ResultRange(result.Reaction(GlobalDOF.DX), ETUnit.FORCE_UNIT, result.NodeName);
            FY = new ResultRange(result.Reaction(GlobalDOF.DY), ETUnit.FORCE_UNIT, result.NodeName);
            FZ = new ResultRange(result.Reaction(GlobalDOF.DZ), ETUnit.FORCE_UNIT, result.NodeName);
            // The rotational degrees of freedom give the reaction moments.
            MX = new ResultRange(result.Reaction(GlobalDOF.RX), ETUnit.MOMENT_UNIT, result.NodeName);
            MY = new ResultRange(result.Reaction(GlobalDOF.RY), ETUnit.MOMENT_UNIT, result.NodeName);
            MZ = new ResultRange(result.Reaction(GlobalDOF.RZ), ETUnit.MOMENT_UNIT, result.NodeName);
        }

        public NodeReactionSummary(IEnumerable<NodeReactionSummary> summaries)
        {
            // Null summaries are dropped, so a sequence of only nulls hands Envelope an empty
            // sequence.
            var list = summaries.Where(s => s != null).ToList();
            FX = GlobalDisplacementSummary.Envelope(list.Select(s => s.FX), ETUnit.FORCE_UNIT);
            FY = GlobalDisplacementSummary.Envelope(list.Select(s => s.FY), ETUnit.FORCE_UNIT);
            FZ = GlobalDisplacementSummary.Envelope(list.Select(s => s.FZ), ETUnit.FORCE_UNIT);
            MX = GlobalDisplacementSummary.Envelope(list.Select(s => s.MX), ETUnit.MOMENT_UNIT);
            MY = GlobalDisplacementSummary.Envelope(list.Select(s => s.MY), ETUnit.MOMENT_UNIT);
            MZ = GlobalDisplacementSummary.Envelope(list.Select(s => s.MZ), ETUnit.MOMENT_UNIT);
        }

        public ResultRange FX { get; }

        public ResultRange FY { get; }

        public ResultRange FZ { get; }

        public ResultRange MX { get; }

        public ResultRange MY { get; }

        public ResultRange MZ { get; }
    }
}
