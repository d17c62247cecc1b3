using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Showing the global axes as text and reading them back: each axis shows as its letter
    /// ("X", "Y", "Z"), which is also what the direction drop-downs list.
    /// </summary>
    public static class CartesianHelpers
    {
        /// <summary>
        /// The axes X, Y and Z, in that order.
        /// </summary>
        public static IReadOnlyList<Cartesian> Cartesians { get; } = EnumHelpers.EnumerateEnum<Cartesian>().ToList();

        /// <summary>
        /// The axis's letter.
        /// </summary>
        public static string ToString(Cartesian direction) => direction.ToString();

        /// <summary>
        /// Reads an axis letter as <see cref="ToString(Cartesian)"/> writes it, ignoring case and
        /// surrounding spaces; false for any other text.
        /// </summary>
        public static bool TryParse(string text, out Cartesian direction)
        {
            string trimmed = text?.Trim();
            foreach (var axis in Cartesians)
            {
                if (string.Equals(ToString(axis), trimmed, StringComparison.OrdinalIgnoreCase))
                {
                    direction = axis;
                    return true;
                }
            }
            direction = default;
            return false;
        }
    }
}
