using System;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// The values an int property accepts, Minimum to Maximum inclusive. The callers write the
    /// upper limit as numDecimals, e.g. [IntValueRange(12, 1)] or [IntValueRange(lowRange: 0,
    /// numDecimals: 10)]; with a lower limit only there is no upper one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IntValueRange : Attribute
    {
        public IntValueRange(int lowRange)
            : this(int.MaxValue, lowRange)
        {
        }

        /// <summary>
        /// With lowRangeExclusive the lower limit itself is refused.
        /// </summary>
        public IntValueRange(int lowRange, bool lowRangeExclusive)
            : this(int.MaxValue, lowRangeExclusive ? lowRange + 1 : lowRange)
        {
        }

        public IntValueRange(int numDecimals, int lowRange)
        {
            Minimum = lowRange;
            Maximum = numDecimals;
        }

        /// <summary>
        /// No limits: every int is accepted.
        /// </summary>
        public static IntValueRange Default { get; } = new IntValueRange(int.MaxValue, int.MinValue);

        public int Minimum { get; }

        public int Maximum { get; }
    }
}
