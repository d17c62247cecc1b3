using System;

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
    }
}
