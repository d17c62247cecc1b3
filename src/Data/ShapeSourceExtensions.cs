using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data
{
    /// <summary>
    /// Display names of the <see cref="ShapeSource"/> values.
    /// </summary>
    public static class ShapeSourceExtensions
    {
        public static string Name(this ShapeSource source)
        {
            switch (source)
            {
                case ShapeSource.DatabaseShape: return "Database Shape";
                case ShapeSource.StandardParametric: return "Parametric Shape";
                case ShapeSource.CustomBlob: return "Custom Blob";
                default: return "Rigid Link";
            }
        }

        /// <summary>
        /// Every source, in declaration order (the order the member's Source drop-down lists them).
        /// </summary>
        public static IEnumerable<ShapeSource> Sources => EnumHelpers.EnumerateEnum<ShapeSource>();

        /// <summary>
        /// The source whose display name (<see cref="Name"/>) or enum name is the text, ignoring
        /// case and surrounding spaces; null when the text names none.
        /// </summary>
        public static ShapeSource? Parse(string text)
        {
            string trimmed = text?.Trim();
            if (string.IsNullOrEmpty(trimmed))
                return null;
            foreach (ShapeSource source in Sources)
            {
                if (string.Equals(source.Name(), trimmed, System.StringComparison.OrdinalIgnoreCase))
                    return source;
            }
            return trimmed.Parse<ShapeSource>();
        }
    }
}
