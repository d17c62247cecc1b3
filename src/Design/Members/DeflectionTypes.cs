using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members
{
    public static class DeflectionTypes
    {
        private static readonly IReadOnlyList<DeflectionType> mTypes = EnumHelpers.EnumerateEnum<DeflectionType>().ToList();

        /// <summary>
        /// Every type, in the order the grid lists them.
        /// </summary>
        public static IReadOnlyList<DeflectionType> Types => mTypes;

        public static string Name(DeflectionType type)
        {
            switch (type)
            {
                case DeflectionType.SpanRatio: return "Span Ratio";
                case DeflectionType.TotalSpanRatio: return "Total Span Ratio";
                case DeflectionType.Deflection: return "Deflection";
                default: throw new IXRARIXException("Add a new DeflectionType?");
            }
        }

        /// <summary>
        /// The type whose Name is the text; throws for any other text.
        /// </summary>
        public static DeflectionType ParseDeflectionType(string name)
        {
            foreach (DeflectionType type in mTypes)
            {
                if (Name(type) == name)
                    return type;
            }
            throw new IXRARIXException("Unknown deflection limit type: " + name);
        }

        /// <summary>
        /// True when the limit values are span ratios (unitless), false when they are lengths.
        /// </summary>
        public static bool IsRatioLimit(DeflectionType type) => type != DeflectionType.Deflection;
    }
}
