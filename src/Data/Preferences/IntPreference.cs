/*
 * Holds a whole number that is clamped to fixed limits whenever it is set, whether directly, from
 * saved text or by a reset.
 */
using System;
using System.Globalization;

namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A whole-number preference kept within its limits.
    /// </summary>
    public class IntPreference : BasePreference
    {
        private readonly int mDefault;
        private int mValue;

        public IntPreference(string name, int value, int minimum, int maximum)
            : base(name)
        {
            // Limits are set before IntValue, whose setter clamps against them.
            Minimum = minimum;
            Maximum = maximum;
            mDefault = value;
            IntValue = value;
        }

        public int Minimum { get; }
        public int Maximum { get; }

        /// <summary>
        /// The value; a value outside the limits is set to the nearer limit.
        /// </summary>
        public int IntValue
        {
            get { return mValue; }
            // With limits 1 to 10, 15 becomes 10 and -3 becomes 1.
            set { mValue = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }

        public override string ValueText => IntValue.ToString(CultureInfo.InvariantCulture);

        public override bool SetValue(string text)
        {
            // Null or non-numeric text returns false; an out-of-range number returns true and is
            // stored clamped.
            if (!int.TryParse(text?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                return false;
            IntValue = value;
            return true;
        }

        public override void ResetDefault()
        {
            IntValue = mDefault;
        }
    }
}
