using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// The specifications aluminum members are designed to. The saved numbers of Specification
    /// must not change.
    /// </summary>
    public static class AluminumCodes
    {
        public enum Specification
        {
            ADM2015_ASD,
            ADM2015_LRFD
        }

        public static IEnumerable<Specification> Specifications => EnumHelpers.EnumerateEnum<Specification>();

        public static string Name(Specification specification)
            => specification == Specification.ADM2015_ASD ? "ADM 2015 ASD" : "ADM 2015 LRFD";
    }
}
