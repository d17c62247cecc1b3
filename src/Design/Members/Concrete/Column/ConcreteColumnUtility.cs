/*
 * Computes concrete column checks and geometry from a ConcreteColumnShape: clear-spacing checks on
 * longitudinal bars, spiral volume and core area, a biaxial bending unity and the steel area in a
 * compression zone. Every member is static and stateless; each reads the shape, its reinforcement
 * and Rebar size lookups and returns a number or a CheckUnity with details. A failed spacing check
 * or an unusable capacity is reported as a unity of 10 rather than a ratio.
 */
using System.Linq;
using SharpDX;
using IXRARIX.Design.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core;
using System;
using IXRARIX.Design.Members.Results;

namespace IXRARIX.Design.Members.Concrete.Column
{
    public static class ConcreteColumnUtility
    {
        #region Check Unity Functions

        /// <summary>
        /// Clear spacing is the smallest center spacing less one bar diameter, or less two for
        /// tangential splices; e.g. spacing 4.0 with a 1.0 bar and a tangential splice gives 2.0,
        /// which meets a 1.5 minimum with unity 0.
        /// </summary>
        public static CheckUnity MinLongitudinalBarsSpacing(ConcreteColumnShape shape, SpliceType spliceType, double minClrSpacing)
        {
            double smallestBarSpacing = shape.SmallestBarSpacing();
            double actualClrSpacing = spliceType == SpliceType.Tangential ?
                                            smallestBarSpacing - 2 * Rebar.RebarDiameter(shape.Reinforcement.BarSize) :
                                            smallestBarSpacing - Rebar.RebarDiameter(shape.Reinforcement.BarSize);

            CheckUnity unity = new CheckUnity(
                unity: actualClrSpacing < minClrSpacing ? 10 : 0,
                group: "Ref.")
                .WithDetail(key: "s,clear actual",
                    value: actualClrSpacing,
                    unit: ETUnit.LENGTH_SMALL_UNIT)
                .WithDetail(key: "s,clear min",
                    value: minClrSpacing,
                    unit: ETUnit.LENGTH_SMALL_UNIT);

            // The warning is attached only when the check fails, so a passing result carries the
            // two details and no message.
            return unity.MapIf(
                predicate: actualClrSpacing < minClrSpacing,
                func: c => c.WithWarning("Longitudinal bars do not fit in the cross-section based on the pattern and splice type."));
        }

        /// <summary>
        /// Works like the minimum check but uses the largest spacing, always subtracts one diameter
        /// and adds no warning on failure.
        /// </summary>
        public static CheckUnity MaxLongitudinalBarsSpacing(ConcreteColumnShape shape, double maxClrSpacing)
        {
            double largestBarSpacing = shape.LargestBarSpacing();
            double actualClrSpacing = largestBarSpacing - Rebar.RebarDiameter(shape.Reinforcement.BarSize);

            CheckUnity unity = new CheckUnity(
                unity: actualClrSpacing > maxClrSpacing ? 10 : 0,
                group: "Ref.")
                .WithDetail(key: "s,clear actual",
                    value: actualClrSpacing,
                    unit: ETUnit.LENGTH_SMALL_UNIT)
                .WithDetail(key: "s,clear max",
                    value: maxClrSpacing,
                    unit: ETUnit.LENGTH_SMALL_UNIT);

            return unity;
        }

        public static double VolumeOfSpiralPerLoop(ConcreteColumnShape shape)
        {
            double Dc = DcSpiral(shape.Depth, shape.Cover);
            RebarSize confinSize = shape.Reinforcement.ConfinementSize;
            // Bar area times the length of one turn at diameter Dc minus one bar diameter; e.g.
            // depth 20, cover 1.5 and a 0.5 bar give A × π × 16.5.
            return Rebar.RebarArea(confinSize) * Math.PI * (Dc - Rebar.RebarDiameter(confinSize));
        }
        public static double AchSpiral(double shapeDiameter, double cover) => .25 * Math.PI * Math.Pow(DcSpiral(shapeDiameter, cover), 2d);
        private static double DcSpiral(double shapeDiameter, double cover) => shapeDiameter - 2d * cover;


        public static (double unity, string group) ParmeContourUnity(ConcreteColumnShape shape, double Muz, double Muy, double Mzuni, double Myuni, double beta)
        {
            if (shape.IsRectangleShape)
            {
                // Beta 0.65 gives log10(0.5)/log10(0.65) ≈ 1.61, and each moment ratio is raised
                // to that power; a non-positive capacity on either axis yields 10.
                double exponent = Math.Log10(0.5) / Math.Log10(beta);
                double unity = Mzuni > 0 && Myuni > 0 ? Math.Pow(Muz / Mzuni, exponent) + Math.Pow(Muy / Myuni, exponent) : 10;
                return (unity, group: "Biaxial (Parme)");
            }
            else
            {
                // Non-rectangular sections divide the resultant moment by the z capacity alone;
                // e.g. Muz 30 and Muy 40 give 50, so a capacity of 100 yields 0.5.
                double unity = Mzuni > 0 ? Math.Sqrt(Muz * Muz + Muy * Muy) / Mzuni : 10;
                return (unity, group: "Biaxial (Resultant)");
            }
        }

        public static double LongitudinalBarArea(ConcreteColumnShape shape, double beyondRatio, bool majorAxisDirection, int? circleCountOverride = null)
        {
            // find the compression zone bars
            if (beyondRatio <= 0)
            {
                // At a ratio of zero or below every longitudinal bar counts; at one or above none
                // do.
                return shape.Reinforcement.LongitudinalAs();
            }
            else if (beyondRatio >= 1)
            {
                return 0;
            }

            double shapeDimension = majorAxisDirection ? shape.Width : shape.Depth;
            // Round patterns divide the total area evenly over circleCountOverride bars, or use
            // the single bar area when it is null.
            double barArea = shape.Reinforcement.IsRectanglePattern() || !circleCountOverride.HasValue ?
                Rebar.RebarArea(shape.Reinforcement.BarSize) :
                shape.Reinforcement.LongitudinalAs() / circleCountOverride.Value;

            // Counts bars whose Z (major axis, against Width) or Y (against Depth) is below (0.5 −
            // beyondRatio) × dimension; e.g. ratio 0.2 on 20 counts bars below 6, then multiplies
            // by the per-bar area.
            return shape.BarLocations(circleCountOverride)
                        .Count(bar => (majorAxisDirection && bar.Z < (.5 - beyondRatio) * shapeDimension)
                                      || (!majorAxisDirection && bar.Y < (.5 - beyondRatio) * shapeDimension))
                        * barArea;
        }
        #endregion
    }
}
