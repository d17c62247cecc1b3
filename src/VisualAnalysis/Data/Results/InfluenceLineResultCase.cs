using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The influence line of a moving load case for a unit load placed along the load path; its
    /// node and member results hold, at each load position, the response of the target.
    /// </summary>
    public class InfluenceLineResultCase : ResultCase
    {
        public InfluenceLineResultCase(IResultParent parent, string fullName, Member member)
            : base(parent, fullName, ResultCaseType.InfluenceLine)
        {
            Member = member;
        }

        /// <summary>The member the influence line is drawn for.</summary>
        public Member Member { get; }
    }
}
