/*
 * Lists the splice types in the order they are offered and gives each a display name. Any value
 * other than the two lap splices, including an undefined one, shows as mechanical or welded.
 */
using System.Collections.Generic;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// Lists and display names of the concrete design enums.
    /// </summary>
    public static class ConcreteEnums
    {
        public static IReadOnlyList<SpliceType> SpliceTypes { get; } = new[] { SpliceType.Tangential, SpliceType.Radial, SpliceType.Mechanical };

        public static string Name(SpliceType type)
        {
            switch (type)
            {
                case SpliceType.Tangential: return "Lap Splice (Tangential)";
                case SpliceType.Radial: return "Lap Splice (Radial)";
                default: return "Mechanical or Welded";
            }
        }
    }
}
