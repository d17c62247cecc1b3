using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Where the members are split for analysis: for each member ID the positions (ratios 0 to 1
    /// along the member) of the crossings and intermediate nodes found on it.
    /// </summary>
    public class MemberMeshResult
    {
        private readonly Dictionary<int, List<double>> mRatios = new Dictionary<int, List<double>>();

        public MemberMeshResult(IEnumerable<KeyValuePair<int, IEnumerable<double>>> ratios, bool hasCrossings)
        {
            foreach (var pair in ratios)
            {
                mRatios[pair.Key] = pair.Value.OrderBy(r => r).ToList();
            }
            HasCrossings = hasCrossings;
        }

        /// <summary>
        /// True when members cross each other and are connected at the crossings.
        /// </summary>
        public bool HasCrossings { get; }

        /// <summary>
        /// The split positions (ratios 0 to 1) of the member, in order; empty when it is not split.
        /// </summary>
        public IReadOnlyList<double> Results(int memberID)
        {
            return mRatios.TryGetValue(memberID, out var list) ? list : System.Array.Empty<double>();
        }
    }
}
