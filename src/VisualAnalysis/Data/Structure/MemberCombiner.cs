using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Members to be joined into one: the selected ones among those handed to it, which must form
    /// a single straight chain, end to end.
    /// </summary>
    public class MemberCombiner
    {
        public MemberCombiner(List<Member> members)
        {
            Members = (members ?? new List<Member>()).Where(m => m.IsSelected).ToList();
        }

        public List<Member> Members { get; }

        public int MemberCount => Members.Count;

        /// <summary>
        /// The chain's nodes in order, or null when the members are not one chain.
        /// </summary>
        public List<Node> ChainNodes()
        {
            if (Members.Count < 2)
                return null;
            var ends = Members.SelectMany(m => new[] { m.Node1, m.Node2 }).GroupBy(n => n).Where(g => g.Count() == 1).Select(g => g.Key).ToList();
            if (ends.Count != 2)
                return null;
            var chain = new List<Node> { ends[0] };
            var left = Members.ToList();
            while (left.Count > 0)
            {
                Node last = chain[chain.Count - 1];
                var next = left.FirstOrDefault(m => m.Node1 == last || m.Node2 == last);
                if (next == null)
                    return null;
                chain.Add(next.Node1 == last ? next.Node2 : next.Node1);
                left.Remove(next);
            }
            return chain;
        }

        /// <summary>
        /// Null when the members can be combined, otherwise why not.
        /// </summary>
        public string IsValid()
        {
            if (Members.Count < 2)
                return "Select at least two members to combine.";
            var chain = ChainNodes();
            if (chain == null)
                return "The members must connect end to end in a single chain.";
            var dir = new Vector3D(chain[chain.Count - 1], chain[0], true);
            for (int i = 1; i < chain.Count; i++)
            {
                var seg = new Vector3D(chain[i], chain[i - 1], true);
                if (!DoubleUtility.EqualsWithTolerance(seg.Dot(dir), 1, 1e-6))
                    return "The members must lie on one straight line.";
            }
            return null;
        }
    }
}
