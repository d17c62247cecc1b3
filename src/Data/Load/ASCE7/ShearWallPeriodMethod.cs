/*
 * Holds a shear-wall building period whose ta is computed elsewhere and handed to the Period base,
 * tagged with equation 12_8_9. The cw and hn values are stored read-only and shown under the
 * Details category.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Building Period")]
    public class ShearWallPeriodMethod : Period
    {
        private readonly double wallCoefficient;
        private readonly double structureHeight;

        /// <summary>
        /// Nothing here recomputes ta from cw and hn, so all three values are taken as given.
        /// </summary>
        public ShearWallPeriodMethod(double ta, double cw, double hn) : base(PeriodCalculation.Eqn_12_8_9, ta)
        {
            wallCoefficient = cw;
            structureHeight = hn;
        }

        [DisplayName("Cw")]
        [Units(Core.Units.ETUnit.UNITLESS_UNIT)]
        [Description("The building period coefficient.")]
        [Category("Details")]
        public double Cw => wallCoefficient;

        [DisplayName("Structure Height, hn")]
        [Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Description("The total height of the structure.")]
        [Category("Details")]
        public double Hn => structureHeight;
    }
}
