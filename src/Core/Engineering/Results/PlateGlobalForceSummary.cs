/*
 * Finds extreme global plate moments and shears. From raw plate results, each of the seven
 * components is read through the indexer on every item that PlateSummaries.Range passes to the
 * selector, and is reduced there. From existing summaries, the matching ranges are merged with
 * GlobalDisplacementSummary.Envelope. Both constructors ignore null entries.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme global plate moments and shears over the corners and centroids of one or more plates.
    /// </summary>
    public class PlateGlobalForceSummary
    {
        /// <summary>
        /// A single plate is wrapped in an array so that both paths share the sequence constructor.
        /// </summary>
        public PlateGlobalForceSummary(IPlateResult result)
            : this(new[] { result })
        {
        }

        public PlateGlobalForceSummary(IEnumerable<IPlateResult> results)
        {
            var list = results.Where(r => r != null).ToList();
            // The selector receives each item l supplied by PlateSummaries.Range and returns one
            // component. Moments are per unit length, hence LINEAR_MOMENT_UNIT.
            MomentX = PlateSummaries.Range(list, l => l[PlateGlobalForce.MomentX], ETUnit.LINEAR_MOMENT_UNIT);
            MomentY = PlateSummaries.Range(list, l => l[PlateGlobalForce.MomentY], ETUnit.LINEAR_MOMENT_UNIT);
            MomentZ = PlateSummaries.Range(list, l => l[PlateGlobalForce.MomentZ], ETUnit.LINEAR_MOMENT_UNIT);
            MomentXY = PlateSummaries.Range(list, l => l[PlateGlobalForce.MomentXY], ETUnit.LINEAR_MOMENT_UNIT);
            // The three global shears are forces per unit length and use LINEAR_FORCE_UNIT.
            ShearX = PlateSummaries.Range(list, l => l[PlateGlobalForce.ShearX], ETUnit.LINEAR_FORCE_UNIT);
            ShearY = PlateSummaries.Range(list, l => l[PlateGlobalForce.ShearY], ETUnit.LINEAR_FORCE_UNIT);
            ShearZ = PlateSummaries.Range(list, l => l[PlateGlobalForce.ShearZ], ETUnit.LINEAR_FORCE_UNIT);
        }

        /// <summary>
        /// Units here repeat those of the sequence constructor, so a merged range keeps the unit of
        /// its parts.
        /// </summary>
        public PlateGlobalForceSummary(IEnumerable<PlateGlobalForceSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            MomentX = GlobalDisplacementSummary.Envelope(list.Select(s => s.MomentX), ETUnit.LINEAR_MOMENT_UNIT);
            MomentY = GlobalDisplacementSummary.Envelope(list.Select(s => s.MomentY), ETUnit.LINEAR_MOMENT_UNIT);
            MomentZ = GlobalDisplacementSummary.Envelope(list.Select(s => s.MomentZ), ETUnit.LINEAR_MOMENT_UNIT);
            MomentXY = GlobalDisplacementSummary.Envelope(list.Select(s => s.MomentXY), ETUnit.LINEAR_MOMENT_UNIT);
            ShearX = GlobalDisplacementSummary.Envelope(list.Select(s => s.ShearX), ETUnit.LINEAR_FORCE_UNIT);
            ShearY = GlobalDisplacementSummary.Envelope(list.Select(s => s.ShearY), ETUnit.LINEAR_FORCE_UNIT);
            ShearZ = GlobalDisplacementSummary.Envelope(list.Select(s => s.ShearZ), ETUnit.LINEAR_FORCE_UNIT);
        }

        public ResultRange MomentX { get; }

        public ResultRange MomentY { get; }

        public ResultRange MomentZ { get; }

        public ResultRange MomentXY { get; }

        public ResultRange ShearX { get; }

        public ResultRange ShearY { get; }

        public ResultRange ShearZ { get; }
    }
}
