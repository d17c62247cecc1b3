using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme member displacements along the stations of one or more members: local Dx, Dy, Dz,
    /// the end-to-end drifts and the global DX, DY, DZ. Each end of a range carries the name of
    /// the member (or the ID chosen by the caller, such as the result case) where it occurs.
    /// </summary>
    public class MemberDisplacementSummary
    {
        public MemberDisplacementSummary(IMemberResult result)
            : this(new[] { result })
        {
        }

        public MemberDisplacementSummary(IEnumerable<IMemberResult> results)
            : this(results, r => r.MemberName)
        {
        }

        public MemberDisplacementSummary(IEnumerable<IMemberResult> results, Func<IMemberResult, string> id)
        {
            var list = results.Where(r => r != null).ToList();
            ResultRange Range(MemberDisplacement d) => GlobalDisplacementSummary.Envelope(list.Select(r => r.Core.GetRange(d, id(r))));
            Dx = Range(MemberDisplacement.Dx);
            Dy = Range(MemberDisplacement.Dy);
            Dz = Range(MemberDisplacement.Dz);
            GlobalX = Range(MemberDisplacement.GlobalDX);
            GlobalY = Range(MemberDisplacement.GlobalDY);
            GlobalZ = Range(MemberDisplacement.GlobalDZ);
            DriftDy = ResultRange.FromValues(list.Select(r => (r.Core.DriftDy(), id(r))), ETUnit.LENGTH_SMALL_UNIT);
            DriftDz = ResultRange.FromValues(list.Select(r => (r.Core.DriftDz(), id(r))), ETUnit.LENGTH_SMALL_UNIT);
        }

        public MemberDisplacementSummary(IEnumerable<MemberDisplacementSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            Dx = GlobalDisplacementSummary.Envelope(list.Select(s => s.Dx));
            Dy = GlobalDisplacementSummary.Envelope(list.Select(s => s.Dy));
            Dz = GlobalDisplacementSummary.Envelope(list.Select(s => s.Dz));
            GlobalX = GlobalDisplacementSummary.Envelope(list.Select(s => s.GlobalX));
            GlobalY = GlobalDisplacementSummary.Envelope(list.Select(s => s.GlobalY));
            GlobalZ = GlobalDisplacementSummary.Envelope(list.Select(s => s.GlobalZ));
            DriftDy = GlobalDisplacementSummary.Envelope(list.Select(s => s.DriftDy));
            DriftDz = GlobalDisplacementSummary.Envelope(list.Select(s => s.DriftDz));
        }

        public ResultRange Dx { get; }

        public ResultRange Dy { get; }

        public ResultRange Dz { get; }

        /// <summary>End displacement less start displacement in local y.</summary>
        public ResultRange DriftDy { get; }

        /// <summary>End displacement less start displacement in local z.</summary>
        public ResultRange DriftDz { get; }

        public ResultRange GlobalX { get; }

        public ResultRange GlobalY { get; }

        public ResultRange GlobalZ { get; }
    }
}
