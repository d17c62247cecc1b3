using System;
using System.Collections.Generic;

namespace IXRARIX.Core.Utility
{
    public static class FunctionalExtensions
    {
        /// <summary>
        /// Applies the function to the value, which may be null.
        /// </summary>
        public static TResult Map<T, TResult>(this T value, Func<T, TResult> function) => function(value);

        /// <summary>
        /// Applies the function only when the condition holds; otherwise returns the value as is.
        /// </summary>
        public static T MapIf<T>(this T value, bool condition, Func<T, T> function) => condition ? function(value) : value;

        /// <summary>
        /// Runs the action on the value and returns the value, so that a setup step fits in an expression.
        /// </summary>
        public static T Tee<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }

        /// <summary>
        /// True when exactly one item meets the condition, which is then given out; otherwise
        /// false with the default value (none, or more than one, met it).
        /// </summary>
        public static bool SingleOrFalse<T>(this IEnumerable<T> source, Func<T, bool> predicate, out T single)
        {
            single = default(T);
            bool found = false;
            foreach (var item in source)
            {
                if (!predicate(item))
                    continue;
                if (found)
                {
                    single = default(T);
                    return false;
                }
                single = item;
                found = true;
            }
            return found;
        }
    }
}
