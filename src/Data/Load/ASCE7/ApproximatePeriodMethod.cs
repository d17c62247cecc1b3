/*
 * Records an approximate building period together with the inputs it came from. The period ta is
 * computed elsewhere and passed to the Period base, tagged with equation 12_8_7. The ct, hn and x
 * values are kept read-only for display under Details. Callers must pass a ta that is consistent
 * with those three values.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Building Period")]
    public class ApproximatePeriodMethod : Period
    {
        private readonly double coefficient;
        private readonly double structureHeight;
        private readonly double exponent;

        /// <summary>
        /// Arguments are stored exactly as given, with no range or sign checks.
        /// </summary>
        public ApproximatePeriodMethod(double ta, double ct, double hn, double x) : base(PeriodCalculation
            .Eqn_12_8_7, ta)
        {
            coefficient = ct;
            structureHeight = hn;
            exponent = x;
        }

        [DisplayName("CT")]
        [Units(Core.Units.ETUnit.UNITLESS_UNIT)]
        [Category("Details")]
        [Description("The building period coefficient.")]
        public double Ct => coefficient;

        [DisplayName("Structure Height, hn")]
        [Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Category("Details")]
        [Description("The total height of the structure.")]
        public double Hn => structureHeight;

        [DisplayName("x")]
        [Units(Core.Units.ETUnit.UNITLESS_UNIT)]
        [Category("Details")]
        [Description("The building period exponent value.")]
        public double CTExponent => exponent;
    }
}
