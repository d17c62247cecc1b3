/*
 * Holds a number preference that is clamped to an inclusive range and remembers its starting value
 * for reset. Text is parsed with the invariant culture and written back with round-trip
 * formatting. A value saved as ValueText therefore reads back through SetValue as the same double,
 * on any machine culture.
 */
using System;
using System.Globalization;

namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A number preference, kept within its limits when it has them.
    /// </summary>
    public class DoublePreference : BasePreference
    {
        private readonly double mDefault;
        private double mValue;

        /// <summary>
        /// These limits span every finite double, so the clamp only pulls infinities back to the
        /// largest finite magnitude.
        /// </summary>
        public DoublePreference(string name, double value)
            : this(name, value, double.MinValue, double.MaxValue)
        {
        }

        public DoublePreference(string name, double value, double minimum, double maximum)
            : base(name)
        {
            // The limits are set before DoubleValue so the first value is clamped against them.
            // mDefault keeps the raw value, but ResetDefault goes through the same clamp.
            Minimum = minimum;
            Maximum = maximum;
            mDefault = value;
            DoubleValue = value;
        }

        public double Minimum { get; }
        public double Maximum { get; }

        /// <summary>
        /// The value; a value outside the limits is set to the nearer limit.
        /// </summary>
        public double DoubleValue
        {
            get { return mValue; }
            // With limits 0 and 10, the value 12 becomes 10 and -3 becomes 0. NaN passes through
            // both Math calls unchanged, which is why SetValue refuses it.
            set { mValue = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }

        /// <summary>
        /// "R" with the invariant culture always uses a dot for decimals, so the text parses back
        /// in SetValue.
        /// </summary>
        public override string ValueText => DoubleValue.ToString("R", CultureInfo.InvariantCulture);

        public override bool SetValue(string text)
        {
            // NumberStyles.Float accepts a sign, a decimal point and an exponent, but not
            // thousands separators, so "1,5" fails. "Infinity" parses and is then clamped to a
            // limit.
            if (!double.TryParse(text?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) || double.IsNaN(value))
                return false;
            DoubleValue = value;
            return true;
        }

        public override void ResetDefault()
        {
            DoubleValue = mDefault;
        }
    }
}
