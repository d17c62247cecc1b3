using System.Collections.Generic;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// The concrete design specifications and what the grids show for each.
    /// </summary>
    public static class ConcreteCodes
    {
        /// <summary>
        /// The numbers are saved in project files.
        /// </summary>
        public enum Specification
        {
            ACI318_11,
            ACI318_14,
            ACI318_19,
            ACI350_06
        }

        /// <summary>
        /// The specifications offered for beams and columns, newest first.
        /// </summary>
        public static IReadOnlyList<Specification> MemberSpecifications { get; } = new[] { Specification.ACI318_19, Specification.ACI318_14, Specification.ACI318_11 };

        /// <summary>
        /// The specifications offered for slabs and walls: the ACI 318 editions and ACI 350 for
        /// environmental structures.
        /// </summary>
        public static IReadOnlyList<Specification> SlabSpecifications { get; } = new[] { Specification.ACI318_19, Specification.ACI318_14, Specification.ACI318_11, Specification.ACI350_06 };

        public static string Name(Specification spec)
        {
            switch (spec)
            {
                case Specification.ACI318_11: return "ACI 318-11";
                case Specification.ACI318_14: return "ACI 318-14";
                case Specification.ACI318_19: return "ACI 318-19";
                default: return "ACI 350-06";
            }
        }

        public static bool IsACI318Spec(Specification spec) => spec == Specification.ACI318_11 || spec == Specification.ACI318_14 || spec == Specification.ACI318_19;

        public static bool IsACI350Spec(Specification spec) => spec == Specification.ACI350_06;

        /// <summary>
        /// The provision giving the minimum flexural reinforcement (As,min of beams), which
        /// 318-14 renumbered from 10.5 to 9.6.1.
        /// </summary>
        public static string FlexuralAsMinReference(Specification spec)
            => Name(spec) + (spec == Specification.ACI318_14 || spec == Specification.ACI318_19 ? " 9.6.1" : " 10.5");
    }
}
