/*
 * Finds the extreme local plate stresses Sigma_x, Sigma_y and Tau_xy at one plane. Raw plate
 * results are read with the two-key indexer at the given PlatePlane and reduced by
 * PlateSummaries.Range. Existing summaries, possibly for different planes, are merged per
 * component with GlobalDisplacementSummary.Envelope.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme local plate stresses at one plane (or, combined, at several planes) over the
    /// corners and centroids of one or more plates.
    /// </summary>
    public class PlateLocalStressSummary
    {
        public PlateLocalStressSummary(IPlateResult result, PlatePlane plane)
            : this(new[] { result }, plane)
        {
        }

        public PlateLocalStressSummary(IEnumerable<IPlateResult> results, PlatePlane plane)
        {
            var list = results.Where(r => r != null).ToList();
            // All three components share STRESS_UNIT and the same captured plane.
            Sigma_x = PlateSummaries.Range(list, l => l[PlateLocalStress.SigmaX, plane], ETUnit.STRESS_UNIT);
            Sigma_y = PlateSummaries.Range(list, l => l[PlateLocalStress.SigmaY, plane], ETUnit.STRESS_UNIT);
            Tau_xy = PlateSummaries.Range(list, l => l[PlateLocalStress.TauXY, plane], ETUnit.STRESS_UNIT);
        }

        /// <summary>
        /// The plane is not stored, so merging top, middle and bottom summaries gives one range
        /// over all three.
        /// </summary>
        public PlateLocalStressSummary(IEnumerable<PlateLocalStressSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            Sigma_x = GlobalDisplacementSummary.Envelope(list.Select(s => s.Sigma_x), ETUnit.STRESS_UNIT);
            Sigma_y = GlobalDisplacementSummary.Envelope(list.Select(s => s.Sigma_y), ETUnit.STRESS_UNIT);
            Tau_xy = GlobalDisplacementSummary.Envelope(list.Select(s => s.Tau_xy), ETUnit.STRESS_UNIT);
        }

        public ResultRange Sigma_x { get; }

        public ResultRange Sigma_y { get; }

        public ResultRange Tau_xy { get; }
    }
}
