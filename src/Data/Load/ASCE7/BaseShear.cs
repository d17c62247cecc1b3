/*
 * Holds read-only seismic values for display. CodeValue pairs a number with its unit and a
 * reference string, and Display joins the unit-formatted number with that reference in
 * parentheses. BaseShear carries the coefficient Cs, the weight W and the shear V, which the UI
 * base class presents through the attributes on each property.
 */
using System.ComponentModel;
using System.Collections.Immutable;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Load.Building_Codes.ASCE7;

namespace IXRARIX.Data.Load.ASCE7 {
    public class CodeValue {
        private readonly double mValue;
        private readonly ETUnit mUnit;
        private readonly string mReference;

        public double Value => mValue;
        public ETUnit Unit => mUnit;
        public string Reference => mReference;

        public string Display => IXRARIX.Core.Units.Unit.show(Unit, Value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + Reference + ")";

        /// <summary>
        /// The assertions reject NaN values and check the reference string before the fields are
        /// set.
        /// </summary>
        public CodeValue(double value, ETUnit unit, string reference) {
            Debugging.AssertCondition(!double.IsNaN(value), "value sent to CodeValue must be a number");
            Debugging.AssertString(reference, "reference sent to CodeValue");
            mValue = value;
            mUnit = unit;
            mReference = reference;
        }


        /// <summary>
        /// A null CodeValue converts to 0, so callers can use it in arithmetic without a null
        /// check.
        /// </summary>
        public static implicit operator double(CodeValue cv) => cv?.Value ?? 0;
    }
    [DisplayName("Seismic Base Shear")]
    public class BaseShear : UIObject {
        private readonly double mCs;
        private readonly double mW;
        private readonly double mV;

        /// <summary>
        /// The three values are stored as given; nothing here derives V from Cs and W.
        /// </summary>
        public BaseShear(double cs, double w, double v) {
            mCs = cs;
            mW = w;
            mV = v;
        }

        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The design seismic response coefficient.")]
        [DisplayName("Seismic Response Coefficient, Cs")]
        public double Cs => mCs;

        [Description("The effective seismic weight of the structure.")]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Effective Seismic Weight, W")]
        public double W => mW;

        [Description("The total design seismic shear force at the base of the structure.")]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Seismic Base Shear, V")]
        public double V => mV;

        /// <summary>
        /// Every property is put under the same "Base Shear" group.
        /// </summary>
        public override string Category(string propertyName) => "Base Shear";
    }
}
