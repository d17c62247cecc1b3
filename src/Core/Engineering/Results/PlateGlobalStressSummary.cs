/*
 * Finds extreme global plate stresses at a chosen plane. From raw results, each of the six
 * components is read through the two-key indexer at the given PlatePlane and reduced by
 * PlateSummaries.Range in STRESS_UNIT. From existing summaries, each component is merged with
 * GlobalDisplacementSummary.Envelope. The plane is not stored, so summaries for different planes
 * can be merged into one range per component.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme global plate stresses at one plane (or, combined, at several planes) over the
    /// corners and centroids of one or more plates.
    /// </summary>
    public class PlateGlobalStressSummary
    {
        public PlateGlobalStressSummary(IPlateResult result, PlatePlane plane)
            : this(new[] { result }, plane)
        {
        }

        public PlateGlobalStressSummary(IEnumerable<IPlateResult> results, PlatePlane plane)
        {
            var list = results.Where(r => r != null).ToList();
            // The plane captured by each selector stays the same for the whole constructor.
            Sigma_X = PlateSummaries.Range(list, l => l[PlateGlobalStress.SigmaX, plane], ETUnit.STRESS_UNIT);
            Sigma_Y = PlateSummaries.Range(list, l => l[PlateGlobalStress.SigmaY, plane], ETUnit.STRESS_UNIT);
            Sigma_Z = PlateSummaries.Range(list, l => l[PlateGlobalStress.SigmaZ, plane], ETUnit.STRESS_UNIT);
            Tau_XY = PlateSummaries.Range(list, l => l[PlateGlobalStress.TauXY, plane], ETUnit.STRESS_UNIT);
            // The shear components use the same stress unit as the normal ones.
            Tau_YZ = PlateSummaries.Range(list, l => l[PlateGlobalStress.TauYZ, plane], ETUnit.STRESS_UNIT);
            Tau_ZX = PlateSummaries.Range(list, l => l[PlateGlobalStress.TauZX, plane], ETUnit.STRESS_UNIT);
        }

        /// <summary>
        /// There is no plane argument: the merge takes whatever planes its inputs were built for.
        /// </summary>
        public PlateGlobalStressSummary(IEnumerable<PlateGlobalStressSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            Sigma_X = GlobalDisplacementSummary.Envelope(list.Select(s => s.Sigma_X), ETUnit.STRESS_UNIT);
            Sigma_Y = GlobalDisplacementSummary.Envelope(list.Select(s => s.Sigma_Y), ETUnit.STRESS_UNIT);
            Sigma_Z = GlobalDisplacementSummary.Envelope(list.Select(s => s.Sigma_Z), ETUnit.STRESS_UNIT);
            Tau_XY = GlobalDisplacementSummary.Envelope(list.Select(s => s.Tau_XY), ETUnit.STRESS_UNIT);
            Tau_YZ = GlobalDisplacementSummary.Envelope(list.Select(s => s.Tau_YZ), ETUnit.STRESS_UNIT);
            Tau_ZX = GlobalDisplacementSummary.Envelope(list.Select(s => s.Tau_ZX), ETUnit.STRESS_UNIT);
        }

        public ResultRange Sigma_X { get; }

        public ResultRange Sigma_Y { get; }

        public ResultRange Sigma_Z { get; }

        public ResultRange Tau_XY { get; }

        public ResultRange Tau_YZ { get; }

        public ResultRange Tau_ZX { get; }
    }
}
