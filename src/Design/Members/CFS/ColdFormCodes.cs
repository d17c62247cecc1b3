using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.CFS
{
    /// <summary>
    /// The cold-formed steel specifications a design group can be checked against, and the
    /// flange choices for members fastened to a continuous system.
    /// </summary>
    public static class ColdFormCodes
    {
        /// <summary>
        /// AISI S100, North American Specification for the Design of Cold-Formed Steel Structural
        /// Members, by edition and method. The numbers are saved to files, so values keep their
        /// place.
        /// </summary>
        public enum Specification
        {
            [Description("AISI S100-16 LRFD")] AISI_S100_16_LRFD,
            [Description("AISI S100-16 ASD")] AISI_S100_16_ASD,
            [Description("AISI S100-12 LRFD")] AISI_S100_12_LRFD,
            [Description("AISI S100-12 ASD")] AISI_S100_12_ASD
        }

        /// <summary>
        /// The flange fastened to deck or sheathing, in the shape's geometric coordinates.
        /// </summary>
        public enum BracedFlange
        {
            None,
            [Description("Top (+y)")] Top,
            [Description("Bottom (-y)")] Bottom
        }

        public static IEnumerable<Specification> Specifications => EnumHelpers.EnumerateEnum<Specification>();

        public static IEnumerable<BracedFlange> BracedFlangeOptions => EnumHelpers.EnumerateEnum<BracedFlange>();

        public static string Name(Specification specification) => specification.GetNiceName();
    }
}
