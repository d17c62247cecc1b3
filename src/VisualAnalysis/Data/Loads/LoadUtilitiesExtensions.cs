using System;
using System.Collections.Generic;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The combination types' names, reached as LoadUtilities.CombinationTypeName and its kin
    /// (the library's LoadUtilities does not know this program's combination types).
    /// </summary>
    public static class LoadUtilitiesExtensions
    {
        private static readonly IReadOnlyList<CombinationType> mComboTypes = new[]
        {
            CombinationType.Strength, CombinationType.Allowable, CombinationType.NoDesign,
            CombinationType.Deflections, CombinationType.AllowableAndDeflections
        };

        extension(LoadUtilities)
        {
            /// <summary>
            /// The combination types a user can give a combination, in order.
            /// </summary>
            public static IReadOnlyList<CombinationType> ComboTypes => mComboTypes;

            /// <summary>
            /// The name of a combination type, e.g. "Strength (LRFD)".
            /// </summary>
            public static string CombinationTypeName(CombinationType type)
            {
                switch (type)
                {
                    case CombinationType.Strength: return "Strength (LRFD)";
                    case CombinationType.Allowable: return "Allowable (ASD)";
                    case CombinationType.Deflections: return "Deflections";
                    case CombinationType.AllowableAndDeflections: return "Allowable and Deflections";
                    case CombinationType.NoDesign: return "No Design";
                    case CombinationType.User: return "User";
                    default: throw new ArgumentOutOfRangeException(nameof(type));
                }
            }

            /// <summary>
            /// The combination type of a name (or enum name), ignoring case; null if none.
            /// </summary>
            public static CombinationType? Parse(string text)
            {
                foreach (CombinationType type in Enum.GetValues(typeof(CombinationType)))
                {
                    if (string.Equals(LoadUtilities.CombinationTypeName(type), text?.Trim(), StringComparison.OrdinalIgnoreCase)
                        || string.Equals(type.ToString(), text?.Trim(), StringComparison.OrdinalIgnoreCase))
                        return type;
                }
                return null;
            }
        }
    }
}
