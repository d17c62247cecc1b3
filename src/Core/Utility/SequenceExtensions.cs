using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Questions asked of a whole sequence.
    /// </summary>
    public static class SequenceExtensions
    {
        /// <summary>
        /// Whether the sequence holds two or more different values (by their Equals); an empty
        /// or one-valued sequence does not vary.
        /// </summary>
        public static bool Varies<T>(this IEnumerable<T> source) => source.Distinct().Skip(1).Any();
    }
}
