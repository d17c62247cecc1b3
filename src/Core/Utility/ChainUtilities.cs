using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Orders lines into a chain where each line ends where the next starts.
    /// </summary>
    public static class ChainUtilities
    {
        /// <summary>
        /// Points this close are taken as the same joint.
        /// </summary>
        public const double JointTolerance = 1e-6;

        /// <summary>
        /// The lines, each in its own direction, ordered into one open chain (no branches, no closed loop); null when
        /// they do not form one, or when there are none.
        /// </summary>
        public static IEnumerable<T> GetOpenChain<T>(IEnumerable<T> lines) where T : ILine3D
        {
            var remaining = lines.ToList();
            if (remaining.Count == 0)
                return null;

            // The first line is the only one whose start is not the end of another.
            var starts = remaining.Where(l => !remaining.Any(o => !ReferenceEquals(o, l) && o.EndPoint.IsClose(l.StartPoint, JointTolerance))).ToList();
            if (starts.Count != 1)
                return null;

            var chain = new List<T> { starts[0] };
            remaining.Remove(starts[0]);
            while (remaining.Count > 0)
            {
                IPoint3D end = chain[chain.Count - 1].EndPoint;
                var next = remaining.Where(l => l.StartPoint.IsClose(end, JointTolerance)).ToList();
                if (next.Count != 1)
                    return null;
                chain.Add(next[0]);
                remaining.Remove(next[0]);
            }
            return chain;
        }
    }
}
