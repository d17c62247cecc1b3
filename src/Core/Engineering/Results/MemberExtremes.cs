using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme member displacements, forces and stresses over a set of member results.
    /// </summary>
    public class MemberExtremes
    {
        public MemberExtremes(IEnumerable<IMemberResult> results)
        {
            var list = results.Where(r => r != null).ToList();
            Displacements = new MemberDisplacementSummary(list);
            Forces = new MemberForceSummary(list);
            Stresses = new MemberStressSummary(list);
        }

        public MemberDisplacementSummary Displacements { get; }

        public MemberForceSummary Forces { get; }

        public MemberStressSummary Stresses { get; }
    }
}
