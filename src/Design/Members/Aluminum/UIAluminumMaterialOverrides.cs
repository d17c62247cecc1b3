/*
 * Shows one set of aluminum material values as separate property-grid rows. Each row reads one
 * member of the wrapped value and writes back through that value's With method. The wrapped value
 * is the only state. ResetTemplate replaces it outright, which drops any edits made since. Every
 * stress row is tagged as a positive stress, and kt as a positive unitless number.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// Property-grid wrapper around the aluminum design's material values. Each setter replaces
    /// AMO with an edited copy, so UIAluminumParameters sees a change by comparing it with the
    /// original's.
    /// </summary>
    [DisplayName("Material Overrides")]
    public class UIAluminumMaterialOverrides : UIObject
    {
        private AluminumMaterialOverrides mOverrides;

        public UIAluminumMaterialOverrides(AluminumMaterialOverrides overrides)
        {
            ResetTemplate(overrides);
        }

        [Browsable(false)]
        public AluminumMaterialOverrides AMO { get { return mOverrides; } private set { mOverrides = value; } }

        /// <summary>
        /// Shows the given values with no edit pending.
        /// </summary>
        public void ResetTemplate(AluminumMaterialOverrides overrides)
        {
            AMO = overrides;
        }

        [DisplayName("Ftu"), Description("Tensile ultimate strength.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Ftu { get { return AMO.Ftu; } set { AMO = AMO.With(Ftu: value); } }

        [DisplayName("Fty"), Description("Tensile yield strength.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fty { get { return AMO.Fty; } set { AMO = AMO.With(Fty: value); } }

        [DisplayName("Fcy"), Description("Compressive yield strength.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fcy { get { return AMO.Fcy; } set { AMO = AMO.With(Fcy: value); } }

        [DisplayName("Ftuw"), Description("Tensile ultimate strength within 1 in of a weld.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Ftuw { get { return AMO.Ftuw; } set { AMO = AMO.With(Ftuw: value); } }

        [DisplayName("Ftyw"), Description("Tensile yield strength within 1 in of a weld.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Ftyw { get { return AMO.Ftyw; } set { AMO = AMO.With(Ftyw: value); } }

        [DisplayName("Fcyw"), Description("Compressive yield strength within 1 in of a weld.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fcyw { get { return AMO.Fcyw; } set { AMO = AMO.With(Fcyw: value); } }

        [DisplayName("kt"), Description("Tension coefficient for the tensile rupture strength.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Kt { get { return AMO.Kt; } set { AMO = AMO.With(kt: value); } }

        [DisplayName("Artificially Aged?"), BooleanText("Yes", "No")]
        [Description("Tempers T5 to T9 use the buckling constants of ADM Table B.4.2; others those of Table B.4.1.")]
        public bool IsArtificiallyAged { get { return AMO.IsArtificiallyAged; } set { AMO = AMO.With(isArtificiallyAged: value); } }
    }
}
