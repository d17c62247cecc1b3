/*
 * Finds extreme spring actions by splitting raw spring results on IsRotational. Translational
 * springs give F in FORCE_UNIT and rotational ones give M in MOMENT_UNIT, both from LocalForce
 * tagged with the spring name. Summaries are merged per quantity through
 * GlobalDisplacementSummary.Envelope.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme spring forces (F, translational springs) and moments (M, rotational springs).
    /// </summary>
    public class SpringResultSummary
    {
        public SpringResultSummary(ISpringResult result)
            : this(new[] { result })
        {
        }

        public SpringResultSummary(IEnumerable<ISpringResult> results)
        {
            var list = results.Where(r => r != null).ToList();
            // With no translational springs, F is built from an empty sequence.
            F = ResultRange.FromValues(list.Where(r => !r.IsRotational).Select(r => (r.LocalForce, r.Name)), ETUnit.FORCE_UNIT);
            M = ResultRange.FromValues(list.Where(r => r.IsRotational).Select(r => (r.LocalForce, r.Name)), ETUnit.MOMENT_UNIT);
        }

        public SpringResultSummary(IEnumerable<SpringResultSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            F = GlobalDisplacementSummary.Envelope(list.Select(s => s.F), ETUnit.FORCE_UNIT);
            M = GlobalDisplacementSummary.Envelope(list.Select(s => s.M), ETUnit.MOMENT_UNIT);
        }

        public ResultRange F { get; }

        public ResultRange M { get; }
    }
}
