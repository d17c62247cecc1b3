using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Sequence helpers beside <see cref="MoreLinq"/>: the extreme value of a sequence and the cartesian product of
    /// sequences.
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        /// True when any item appears more than once (by its default equality).
        /// </summary>
        public static bool HasDuplicates<T>(this IEnumerable<T> source)
        {
            var seen = new HashSet<T>();
            return source.Any(item => !seen.Add(item));
        }

        /// <summary>
        /// The largest value the selector gives over the items, or 0 when there are none.
        /// </summary>
        public static double MaxOrZero<T>(this IEnumerable<T> source, Func<T, double> selector)
        {
            double max = 0;
            bool any = false;
            foreach (T item in source)
            {
                double value = selector(item);
                max = any ? Math.Max(max, value) : value;
                any = true;
            }
            return max;
        }

        /// <summary>
        /// The value of largest size (sign kept; the first when two tie), or 0 for an empty sequence.
        /// </summary>
        public static double ExtremeOrZero(this IEnumerable<double> values)
        {
            double extreme = 0.0;
            foreach (double value in values)
            {
                if (Math.Abs(value) > Math.Abs(extreme))
                    extreme = value;
            }
            return extreme;
        }

        /// <summary>
        /// Every way of taking one item from each sequence, in order: the last sequence varies fastest, so
        /// {{a0, a1}, {b0, b1}} gives (a0, b0), (a0, b1), (a1, b0), (a1, b1). Made lazily.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(this IEnumerable<IEnumerable<T>> sequences)
        {
            IEnumerable<IEnumerable<T>> product = new[] { Enumerable.Empty<T>() };
            foreach (var sequence in sequences)
            {
                var current = sequence;
                product = product.SelectMany(prefix => current, (prefix, item) => prefix.Concat(new[] { item }));
            }
            return product;
        }
    }
}
