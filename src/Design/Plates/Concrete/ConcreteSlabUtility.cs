using System;
using System.Collections.Generic;

namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// Lists and display names of the slab design options, and the flexural steel of a slab per
    /// unit width (ACI 318): the steel the moment requires and the minimum steel. Units are kip
    /// and inch; moments are per inch of width.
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

        /// <summary>
        /// Strength reduction factor of tension-controlled flexure (ACI 318-14 21.2.2).
        /// </summary>
        public const double FlexurePhi = 0.9;

        /// <summary>
        /// The flexure of a one-inch strip with the moment mu (positive puts the top face in
        /// tension) in the bar direction given: φMn = φ·As·fy·(d - a/2) with a = As·fy/(0.85f'c·b)
        /// solved for As, the effective depth and bars of the reinforcement that resist mu. The
        /// required area is null where the concrete cannot carry the moment with tension steel
        /// alone (2Rn/(0.85f'c) above one), or where the steel would not yield with the strain
        /// 0.004 of ACI 318-14 9.3.3.1 at the bars.
        /// </summary>
        public static FlexureDetails Flexure(double mu, bool isXDirection, double thickness, double fc, ISlabReinforcement reinforcement)
        {
            double d = reinforcement.GetD(mu, isXDirection, thickness);
            double provided = reinforcement.GetBars(mu, isXDirection).AreaPerInch;
            double fy = reinforcement.Fy;
            double? required = null;
            if (d > 0 && fc > 0 && fy > 0)
            {
                double Rn = Math.Abs(mu) / (FlexurePhi * d * d);
                double root = 1 - 2 * Rn / (0.85 * fc);
                if (root >= 0)
                {
                    double area = 0.85 * fc / fy * (1 - Math.Sqrt(root)) * d;
                    double c = area * fy / (0.85 * fc) / Beta1(fc);
                    if (area == 0 || 0.003 * (d - c) / c >= 0.004)
                        required = area;
                }
            }
            return new FlexureDetails(mu >= 0, isXDirection, FlexurePhi, d, required, provided);
        }

        /// <summary>
        /// β1 of the equivalent stress block (ACI 318-14 Table 22.2.2.4.3), f'c in ksi.
        /// </summary>
        public static double Beta1(double fc) => Math.Min(0.85, Math.Max(0.65, 0.85 - 0.05 * (fc - 4)));

        /// <summary>
        /// The minimum steel per unit width of one mat in a bar direction: slabs the shrinkage and
        /// temperature ratio 0.0020 for fy below 60 ksi, else 0.0018·60/fy but not below 0.0014
        /// (ACI 318-14 24.4.3.2); walls 0.0012 vertically and 0.0020 horizontally (11.6.1, bars
        /// up to #5 with fy of 60 ksi or more; 0.0015 and 0.0025 otherwise); the user's ratios;
        /// none. The ratio is of the gross section; with two mats split between them it is halved.
        /// </summary>
        public static double MinimumSteel(ConcreteSlabParameterBuilder parameters, bool isXDirection, double thickness, double fy, bool twoMats)
        {
            double ratio;
            switch (parameters.MinimumSteelOption)
            {
                case MinimumSteelOption.Slab:
                    ratio = fy < 60 ? 0.0020 : Math.Max(0.0018 * 60 / fy, 0.0014);
                    break;
                case MinimumSteelOption.Wall:
                    bool vertical = isXDirection == parameters.IsXVerticalDirection;
                    ratio = vertical ? (fy >= 60 ? 0.0012 : 0.0015) : (fy >= 60 ? 0.0020 : 0.0025);
                    break;
                case MinimumSteelOption.UserSpecifiedRatio:
                    ratio = isXDirection ? parameters.XdirectionRhoMin : parameters.YdirectionRhoMin;
                    break;
                default:
                    return 0;
            }
            double area = ratio * thickness;
            return twoMats && parameters.MinimumSteelPlacement == MinimumSteelPlacement.SplitBetweenMats ? area / 2 : area;
        }
    }
}
