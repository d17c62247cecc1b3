/*
 * Finds extreme local plate moments and shears, in the plate's own axes. The sequence constructor
 * reduces each of the five components with PlateSummaries.Range over non-null plate results. The
 * summary constructor merges the matching ranges with GlobalDisplacementSummary.Envelope, so
 * summaries built separately can be combined.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme local plate moments and shears over the corners and centroids of one or more plates.
    /// </summary>
    public class PlateLocalForceSummary
    {
        public PlateLocalForceSummary(IPlateResult result)
            : this(new[] { result })
        {
        }

        public PlateLocalForceSummary(IEnumerable<IPlateResult> results)
        {
            var list = results.Where(r => r != null).ToList();
            // The moments, including Moment_xy, are per unit length and use LINEAR_MOMENT_UNIT.
            Moment_x = PlateSummaries.Range(list, l => l[PlateLocalForce.MomentX], ETUnit.LINEAR_MOMENT_UNIT);
            Moment_y = PlateSummaries.Range(list, l => l[PlateLocalForce.MomentY], ETUnit.LINEAR_MOMENT_UNIT);
            Moment_xy = PlateSummaries.Range(list, l => l[PlateLocalForce.MomentXY], ETUnit.LINEAR_MOMENT_UNIT);
            // Only two shears exist in local axes, against three in the global summary.
            Shear_x = PlateSummaries.Range(list, l => l[PlateLocalForce.ShearX], ETUnit.LINEAR_FORCE_UNIT);
            Shear_y = PlateSummaries.Range(list, l => l[PlateLocalForce.ShearY], ETUnit.LINEAR_FORCE_UNIT);
        }

        /// <summary>
        /// Null summaries are skipped, and the units match the sequence constructor.
        /// </summary>
        public PlateLocalForceSummary(IEnumerable<PlateLocalForceSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            Moment_x = GlobalDisplacementSummary.Envelope(list.Select(s => s.Moment_x), ETUnit.LINEAR_MOMENT_UNIT);
            Moment_y = GlobalDisplacementSummary.Envelope(list.Select(s => s.Moment_y), ETUnit.LINEAR_MOMENT_UNIT);
            Moment_xy = GlobalDisplacementSummary.Envelope(list.Select(s => s.Moment_xy), ETUnit.LINEAR_MOMENT_UNIT);
            Shear_x = GlobalDisplacementSummary.Envelope(list.Select(s => s.Shear_x), ETUnit.LINEAR_FORCE_UNIT);
            Shear_y = GlobalDisplacementSummary.Envelope(list.Select(s => s.Shear_y), ETUnit.LINEAR_FORCE_UNIT);
        }

        public ResultRange Moment_x { get; }

        public ResultRange Moment_y { get; }

        public ResultRange Moment_xy { get; }

        public ResultRange Shear_x { get; }

        public ResultRange Shear_y { get; }
    }
}
