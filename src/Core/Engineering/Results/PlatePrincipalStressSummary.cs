/*
 * Finds extreme principal plate stresses at one plane: the largest and smallest principal stress,
 * the maximum shear and the von Mises stress. Raw plate results go through PlateSummaries.Range
 * with the given PlatePlane. Existing summaries are merged per component with
 * GlobalDisplacementSummary.Envelope.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme principal, maximum shear and von Mises plate stresses at one plane (or, combined,
    /// at several planes) over the corners and centroids of one or more plates.
    /// </summary>
    public class PlatePrincipalStressSummary
    {
        public PlatePrincipalStressSummary(IPlateResult result, PlatePlane plane)
            : this(new[] { result }, plane)
        {
        }

        public PlatePrincipalStressSummary(IEnumerable<IPlateResult> results, PlatePlane plane)
        {
            var list = results.Where(r => r != null).ToList();
            // Sigma1 maps to MaxPrincipal and Sigma2 to MinPrincipal, and each is reduced on its
            // own over all points.
            Sigma1 = PlateSummaries.Range(list, l => l[PlatePrincipalStress.MaxPrincipal, plane], ETUnit.STRESS_UNIT);
            Sigma2 = PlateSummaries.Range(list, l => l[PlatePrincipalStress.MinPrincipal, plane], ETUnit.STRESS_UNIT);
            // TauMax reads TauPrincipal, and all four components use STRESS_UNIT.
            TauMax = PlateSummaries.Range(list, l => l[PlatePrincipalStress.TauPrincipal, plane], ETUnit.STRESS_UNIT);
            VonMises = PlateSummaries.Range(list, l => l[PlatePrincipalStress.VonMises, plane], ETUnit.STRESS_UNIT);
        }

        /// <summary>
        /// Summaries for different planes can be passed together, because no plane is stored.
        /// </summary>
        public PlatePrincipalStressSummary(IEnumerable<PlatePrincipalStressSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            Sigma1 = GlobalDisplacementSummary.Envelope(list.Select(s => s.Sigma1), ETUnit.STRESS_UNIT);
            Sigma2 = GlobalDisplacementSummary.Envelope(list.Select(s => s.Sigma2), ETUnit.STRESS_UNIT);
            TauMax = GlobalDisplacementSummary.Envelope(list.Select(s => s.TauMax), ETUnit.STRESS_UNIT);
            VonMises = GlobalDisplacementSummary.Envelope(list.Select(s => s.VonMises), ETUnit.STRESS_UNIT);
        }

        public ResultRange Sigma1 { get; }

        public ResultRange Sigma2 { get; }

        public ResultRange TauMax { get; }

        public ResultRange VonMises { get; }
    }
}
