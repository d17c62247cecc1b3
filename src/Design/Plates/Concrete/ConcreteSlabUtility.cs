using System.Collections.Generic;

namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// Lists and display names of the slab design options.
    /// </summary>
    public static class ConcreteSlabUtility
    {
        public static IReadOnlyList<MinimumSteelOption> MinSteelOptionTypes { get; }
            = new[] { MinimumSteelOption.Slab, MinimumSteelOption.Wall, MinimumSteelOption.UserSpecifiedRatio, MinimumSteelOption.None };

        public static IReadOnlyList<MinimumSteelPlacement> MinSteelPlacementTypes { get; }
            = new[] { MinimumSteelPlacement.SplitBetweenMats, MinimumSteelPlacement.EachMat };

        public static string Description(MinimumSteelOption option)
        {
            switch (option)
            {
                case MinimumSteelOption.Slab: return "Slab (Shrinkage and Temperature)";
                case MinimumSteelOption.Wall: return "Wall";
                case MinimumSteelOption.UserSpecifiedRatio: return "User Specified";
                default: return "None";
            }
        }

        public static string Description(MinimumSteelPlacement placement)
            => placement == MinimumSteelPlacement.EachMat ? "Full Amount in Each Mat" : "Split Between Mats";
    }
}
