using System;
using System.Collections.Generic;
using System.Globalization;

namespace IXRARIX.Data
{
    /// <summary>
    /// Makes names that are not yet in use from a numbered pattern.
    /// </summary>
    public static class NameGenerator
    {
        /// <summary>
        /// The first name of the pattern, counting up from the start number, that is not among
        /// the names in use.
        /// </summary>
        /// <param name="format">A composite format with the number as {0}, e.g. "N{0:000}".</param>
        /// <param name="used">The names already taken.</param>
        /// <param name="ignoreCase">Whether "n001" counts as taken when "N001" is.</param>
        /// <param name="start">The first number tried.</param>
        public static string Generate(string format, IEnumerable<string> used, bool ignoreCase, int start)
        {
            var taken = new HashSet<string>(used ?? new string[0], ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
            for (int n = start; ; n++)
            {
                string name = string.Format(CultureInfo.InvariantCulture, format, n);
                if (!taken.Contains(name))
                {
                    return name;
                }
            }
        }
    }
}
