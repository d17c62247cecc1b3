/*
 * Lists the steel specifications a member can be checked to and gives each one its display name
 * through the Description attribute. It also groups the AISC 360 entries by edition, so checks can
 * branch on the edition whether ASD or LRFD is used. The list of all values is built once, on
 * first use, and shared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// The specifications steel members are checked to, and which AISC 360 edition each is.
    /// </summary>
    public static class SteelCodes
    {
        /// <summary>
        /// Saved by number, so the values keep their order. The Description is the name shown.
        /// </summary>
        public enum Specification
        {
            [Description("AISC 360-05 ASD")] AISC360_05_ASD,
            [Description("AISC 360-05 LRFD")] AISC360_05_LRFD,
            [Description("AISC 360-10 ASD")] AISC360_10_ASD,
            [Description("AISC 360-10 LRFD")] AISC360_10_LRFD,
            [Description("AISC 360-16 ASD")] AISC360_16_ASD,
            [Description("AISC 360-16 LRFD")] AISC360_16_LRFD,
            [Description("AISC 360-22 ASD")] AISC360_22_ASD,
            [Description("AISC 360-22 LRFD")] AISC360_22_LRFD,
            /// <summary>
            /// CISC2014 belongs to no AISC edition, so every IsAISC... method returns false for it.
            /// </summary>
            [Description("CSA S16-14 (LRFD)")] CISC2014
        }

        private static readonly Lazy<IReadOnlyList<Specification>> mSpecifications = EnumHelpers.BuildLazyCollection<Specification>();

        public static IEnumerable<Specification> Specifications => mSpecifications.Value;

        public static string Name(Specification specification) => specification.GetNiceName();

        /// <summary>
        /// Each test compares against the edition's ASD and LRFD members by name, so it does not
        /// depend on the enum's numbering.
        /// </summary>
        public static bool IsAISC2005(Specification specification) => specification == Specification.AISC360_05_ASD || specification == Specification.AISC360_05_LRFD;

        public static bool IsAISC2010(Specification specification) => specification == Specification.AISC360_10_ASD || specification == Specification.AISC360_10_LRFD;

        public static bool IsAISC2016(Specification specification) => specification == Specification.AISC360_16_ASD || specification == Specification.AISC360_16_LRFD;

        public static bool IsAISC2022(Specification specification) => specification == Specification.AISC360_22_ASD || specification == Specification.AISC360_22_LRFD;
    }
}
