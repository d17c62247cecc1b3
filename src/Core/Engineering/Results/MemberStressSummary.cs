/*
 * Tracks extreme member stresses in a dictionary keyed by every entry of
 * MemberResultExtensions.Stresses. From raw member results, each stress gets the envelope of the
 * per-member ranges from r.Core.GetRange. From existing summaries, each stress gets the envelope
 * of their stored ranges for the same key. Properties are lookups into that dictionary, and the
 * combined bending ranges are rebuilt on each access.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme member stresses along the stations of one or more members. Fby covers the bending
    /// stresses of My at both z fibres, Fbz those of Mz at both y fibres.
    /// </summary>
    public class MemberStressSummary
    {
        public MemberStressSummary(IMemberResult result)
            : this(new[] { result })
        {
        }

        public MemberStressSummary(IEnumerable<IMemberResult> results)
        {
            var list = results.Where(r => r != null).ToList();
            mRanges = MemberResultExtensions.Stresses.ToDictionary(s => s,
                s => GlobalDisplacementSummary.Envelope(list.Select(r => r.Core.GetRange(s, r.MemberName)), ETUnit.STRESS_UNIT));
        }

        public MemberStressSummary(IEnumerable<MemberStressSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            // Every summary is indexed with every key of Stresses, so all summaries must have been
            // built from the same key set.
            mRanges = MemberResultExtensions.Stresses.ToDictionary(s => s,
                s => GlobalDisplacementSummary.Envelope(list.Select(m => m.mRanges[s]), ETUnit.STRESS_UNIT));
        }

        public ResultRange Fa => mRanges[MemberStress.Fa];

        /// <summary>
        /// Fby envelopes the two z-fibre bending ranges and Fbz the two y-fibre ones; a new range
        /// is built on every read.
        /// </summary>
        public ResultRange Fby => ResultRange.Envelope(new[] { Fbpz, Fbmz });

        public ResultRange Fbz => ResultRange.Envelope(new[] { Fbpy, Fbmy });

        public ResultRange Fbpz => mRanges[MemberStress.Fbpz];

        public ResultRange Fbmz => mRanges[MemberStress.Fbmz];

        public ResultRange Fbpy => mRanges[MemberStress.Fbpy];

        public ResultRange Fbmy => mRanges[MemberStress.Fbmy];

        public ResultRange Fcpzpy => mRanges[MemberStress.Fcpzpy];

        public ResultRange Fcpzmy => mRanges[MemberStress.Fcpzmy];

        public ResultRange Fcmzpy => mRanges[MemberStress.Fcmzpy];

        public ResultRange Fcmzmy => mRanges[MemberStress.Fcmzmy];

        public ResultRange Fcmax => mRanges[MemberStress.Fcmax];

        public ResultRange Fcmin => mRanges[MemberStress.Fcmin];

        /// <summary>
        /// A key absent from Stresses makes the matching property throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<MemberStress, ResultRange> mRanges;
    }
}
