using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme global translations DX, DY, DZ of a node, of the stations of a cable, or of several
    /// such summaries together.
    /// </summary>
    public class GlobalDisplacementSummary
    {
        public GlobalDisplacementSummary(INodeResult result)
        {
            DX = new ResultRange(result.Displacement(GlobalDOF.DX), ETUnit.LENGTH_SMALL_UNIT, result.NodeName);
            DY = new ResultRange(result.Displacement(GlobalDOF.DY), ETUnit.LENGTH_SMALL_UNIT, result.NodeName);
            DZ = new ResultRange(result.Displacement(GlobalDOF.DZ), ETUnit.LENGTH_SMALL_UNIT, result.NodeName);
        }

        public GlobalDisplacementSummary(ICableResult result)
        {
            DX = ResultRange.FromValues(result.Values(CableResults.GlobalDX), ETUnit.LENGTH_SMALL_UNIT, result.Name);
            DY = ResultRange.FromValues(result.Values(CableResults.GlobalDY), ETUnit.LENGTH_SMALL_UNIT, result.Name);
            DZ = ResultRange.FromValues(result.Values(CableResults.GlobalDZ), ETUnit.LENGTH_SMALL_UNIT, result.Name);
        }

        public GlobalDisplacementSummary(IEnumerable<GlobalDisplacementSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            DX = Envelope(list.Select(s => s.DX));
            DY = Envelope(list.Select(s => s.DY));
            DZ = Envelope(list.Select(s => s.DZ));
        }

        public ResultRange DX { get; }

        public ResultRange DY { get; }

        public ResultRange DZ { get; }

        /// <summary>The envelope of the ranges, or a zero range in the summary's unit when there are none.</summary>
        internal static ResultRange Envelope(IEnumerable<ResultRange> ranges, ETUnit unit = ETUnit.LENGTH_SMALL_UNIT)
            => ranges.Any(r => r != null) ? ResultRange.Envelope(ranges) : new ResultRange(0, unit, null);
    }
}
