/*
 * Holds the extreme global rotations of nodes. For one node, RX, RY and RZ are each wrapped in a
 * ResultRange tagged with the node name; several such summaries are merged per component through
 * GlobalDisplacementSummary.Envelope.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme global rotations RX, RY, RZ of a node or of several summaries together.
    /// </summary>
    public class GlobalRotationSummary
    {
        public GlobalRotationSummary(INodeResult result)
        {
            // A rotation is read with Displacement on the rotational degree of freedom, in angle
            // units; result must not be null.
            RX = new ResultRange(result.Displacement(GlobalDOF.RX), ETUnit.ANGLE_UNIT, result.NodeName);
            RY = new ResultRange(result.Displacement(GlobalDOF.RY), ETUnit.ANGLE_UNIT, result.NodeName);
            RZ = new ResultRange(result.Displacement(GlobalDOF.RZ), ETUnit.ANGLE_UNIT, result.NodeName);
        }

        public GlobalRotationSummary(IEnumerable<GlobalRotationSummary> summaries)
        {
            // Null summaries are skipped before merging.
            var list = summaries.Where(s => s != null).ToList();
            RX = GlobalDisplacementSummary.Envelope(list.Select(s => s.RX), ETUnit.ANGLE_UNIT);
            RY = GlobalDisplacementSummary.Envelope(list.Select(s => s.RY), ETUnit.ANGLE_UNIT);
            RZ = GlobalDisplacementSummary.Envelope(list.Select(s => s.RZ), ETUnit.ANGLE_UNIT);
        }

        public ResultRange RX { get; }

        public ResultRange RY { get; }

        public ResultRange RZ { get; }
    }
}
