using System.Collections.Generic;
using System.Globalization;

namespace IXRARIX.Data.Load
{
    /// <summary>
    /// Live-load reduction factors: the factor on the live cases of a combination (1 means no
    /// reduction), as chosen for the building-code combinations.
    /// </summary>
    public static class LiveLoadReduction
    {
        /// <summary>
        /// The factors the user can add; each enabled one gives a copy of every code
        /// combination with live cases, their live factors reduced.
        /// </summary>
        public static IReadOnlyList<double> UserOptions { get; } = new[] { 0.9, 0.8, 0.75, 0.7, 0.6, 0.5, 0.4 };

        /// <summary>
        /// The text of a factor, e.g. "None" or "0.8 (20% reduction)".
        /// </summary>
        public static string Name(double factor)
        {
            if (factor >= 1.0 - 1e-9)
                return "None";
            double percent = (1.0 - factor) * 100.0;
            return factor.ToString("0.##", CultureInfo.InvariantCulture) + " (" + percent.ToString("0.#", CultureInfo.InvariantCulture) + "% reduction)";
        }
    }
}
