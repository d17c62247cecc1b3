/*
 * Gathers extreme cable results, pairing every station value with its cable name, either from raw
 * cable results or by merging earlier CableExtremes. For raw results, each of the five quantities
 * becomes one flat sequence over all stations of all non-null cables, passed to
 * ResultRange.FromValues with its unit. The merging constructor passes the matching ranges to
 * GlobalDisplacementSummary.Envelope.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme cable results along the stations of one or more cables: tension force (Fx), axial
    /// stress (Fa) and local displacements (Dx along the chord, Dy, Dz).
    /// </summary>
    public class CableExtremes
    {
        public CableExtremes(ICableResult result)
            : this(new[] { result })
        {
        }

        public CableExtremes(IEnumerable<ICableResult> results)
        {
            var list = results.Where(r => r != null).ToList();
            // The values selector picks one quantity, and SelectMany tags each value with r.Name
            // so an extreme can be traced back to its cable.
            ResultRange Range(System.Func<ICableResult, IEnumerable<double>> values, ETUnit unit)
                => ResultRange.FromValues(list.SelectMany(r => values(r).Select(v => (v, r.Name))), unit);
            Fx = Range(r => r.Values(CableResults.Force), ETUnit.FORCE_UNIT);
            Fa = Range(r => r.Values(CableResults.Stress), ETUnit.STRESS_UNIT);
            // Indices 0, 1 and 2 of LocalDisplacements give Dx, Dy and Dz in turn.
            Dx = Range(r => r.LocalDisplacements(0), ETUnit.LENGTH_SMALL_UNIT);
            Dy = Range(r => r.LocalDisplacements(1), ETUnit.LENGTH_SMALL_UNIT);
            Dz = Range(r => r.LocalDisplacements(2), ETUnit.LENGTH_SMALL_UNIT);
        }

        public CableExtremes(IEnumerable<CableExtremes> extremes)
        {
            // Null entries are dropped before any range is merged.
            var list = extremes.Where(s => s != null).ToList();
            Fx = GlobalDisplacementSummary.Envelope(list.Select(s => s.Fx), ETUnit.FORCE_UNIT);
            Fa = GlobalDisplacementSummary.Envelope(list.Select(s => s.Fa), ETUnit.STRESS_UNIT);
            Dx = GlobalDisplacementSummary.Envelope(list.Select(s => s.Dx));
            Dy = GlobalDisplacementSummary.Envelope(list.Select(s => s.Dy));
            Dz = GlobalDisplacementSummary.Envelope(list.Select(s => s.Dz));
        }

        public ResultRange Fx { get; }

        public ResultRange Fa { get; }

        public ResultRange Dx { get; }

        public ResultRange Dy { get; }

        public ResultRange Dz { get; }
    }
}
