using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Sequence helpers. The ones that System.Linq also has (MaxBy, MinBy, DistinctBy) are plain
    /// static methods here, so they never clash with its extension methods.
    /// </summary>
    public static class MoreLinq
    {
        public static IEnumerable<T> Enumerate<T>(this T[] items) => items.AsEnumerable();

        public static IEnumerable<T> Enumerate<T>(T first, T second) => new[] { first, second };

        public static IEnumerable<T> Enumerate<T>(T first, T second, T third) => new[] { first, second, third };

        public static IEnumerable<T> Enumerate<T>(T first, T second, T third, T fourth) => new[] { first, second, third, fourth };

        public static IEnumerable<T> SequenceOne<T>(this T item) => new[] { item };

        /// <summary>
        /// The head followed by the tail.
        /// </summary>
        public static IEnumerable<T> cons<T>(T head, IEnumerable<T> tail) => SequenceOne(head).Concat(tail);

        /// <summary>
        /// Runs the sequence once and keeps the result.
        /// </summary>
        public static IReadOnlyList<T> Execute<T>(this IEnumerable<T> source) => source.ToList();

        /// <summary>
        /// Runs the action on each item as it passes through.
        /// </summary>
        public static IEnumerable<T> TeeSequence<T>(this IEnumerable<T> source, Action<T> action) => source.Select(item => { action(item); return item; });

        /// <summary>
        /// The one item that matches; default when none or more than one match.
        /// </summary>
        public static T MatchOneOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var matches = source.Where(predicate).Take(2).ToList();
            return matches.Count == 1 ? matches[0] : default;
        }

        public static ImmutableList<T> ToImmutableOrEmpty<T>(this IEnumerable<T> source) => source?.ToImmutableList() ?? ImmutableList<T>.Empty;

        /// <summary>
        /// From start to end by step, end included when a whole number of steps reaches it (within
        /// rounding): 0.5 to 8 by 0.075 gives 101 values.
        /// </summary>
        public static IEnumerable<double> InclusiveRange_Step(double start, double end, double step)
        {
            long count = (long)Math.Floor((end - start) / step + 1e-9);
            for (long i = 0; i <= count; i++)
                yield return start + i * step;
        }

        /// <summary>
        /// The first item with the largest key.
        /// </summary>
        public static TSource MaxBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> key)
            => source.Aggregate((best, item) => Comparer<TKey>.Default.Compare(key(item), key(best)) > 0 ? item : best);

        /// <summary>
        /// The first item with the smallest key.
        /// </summary>
        public static TSource MinBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> key)
            => source.Aggregate((best, item) => Comparer<TKey>.Default.Compare(key(item), key(best)) < 0 ? item : best);

        /// <summary>
        /// Keeps the first item of each group whose keys are equal by the given test.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> key, Func<TKey, TKey, bool> equal)
        {
            var kept = new List<TKey>();
            foreach (var item in source)
            {
                var k = key(item);
                if (!kept.Any(existing => equal(existing, k)))
                {
                    kept.Add(k);
                    yield return item;
                }
            }
        }
    }
}
