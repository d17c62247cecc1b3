/*
 * Finds the extreme internal forces Fx, Vy, Vz, Mx, My and Mz over members. For raw member
 * results, each member's own range for a force comes from r.Core.GetRange, tagged with the member
 * name, and those per-member ranges are enveloped. Existing summaries are merged the same way,
 * force by force.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme internal forces along the stations of one or more members.
    /// </summary>
    public class MemberForceSummary
    {
        public MemberForceSummary(IMemberResult result)
            : this(new[] { result })
        {
        }

        public MemberForceSummary(IEnumerable<IMemberResult> results)
        {
            var list = results.Where(r => r != null).ToList();
            // Each member contributes one already computed range rather than its station values;
            // the unit comes from the force itself through f.Unit().
            ResultRange Range(MemberForce f) => GlobalDisplacementSummary.Envelope(list.Select(r => r.Core.GetRange(f, r.MemberName)), f.Unit());
            Fx = Range(MemberForce.Fx);
            Vy = Range(MemberForce.Vy);
            Vz = Range(MemberForce.Vz);
            Mx = Range(MemberForce.Mx);
            My = Range(MemberForce.My);
            Mz = Range(MemberForce.Mz);
        }

        public MemberForceSummary(IEnumerable<MemberForceSummary> summaries)
        {
            // When summaries are merged, the axial force and shears use FORCE_UNIT and the moments
            // use MOMENT_UNIT.
            var list = summaries.Where(s => s != null).ToList();
            Fx = GlobalDisplacementSummary.Envelope(list.Select(s => s.Fx), ETUnit.FORCE_UNIT);
            Vy = GlobalDisplacementSummary.Envelope(list.Select(s => s.Vy), ETUnit.FORCE_UNIT);
            Vz = GlobalDisplacementSummary.Envelope(list.Select(s => s.Vz), ETUnit.FORCE_UNIT);
            Mx = GlobalDisplacementSummary.Envelope(list.Select(s => s.Mx), ETUnit.MOMENT_UNIT);
            My = GlobalDisplacementSummary.Envelope(list.Select(s => s.My), ETUnit.MOMENT_UNIT);
            Mz = GlobalDisplacementSummary.Envelope(list.Select(s => s.Mz), ETUnit.MOMENT_UNIT);
        }

        public ResultRange Fx { get; }

        public ResultRange Vy { get; }

        public ResultRange Vz { get; }

        public ResultRange Mx { get; }

        public ResultRange My { get; }

        public ResultRange Mz { get; }
    }
}
