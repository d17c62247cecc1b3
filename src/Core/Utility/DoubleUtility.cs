using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Tolerant comparisons of doubles, so that values rebuilt from files or unit conversions
    /// compare equal despite rounding. Two values are equal when they differ by no more than
    /// <see cref="Tolerance"/> times the larger of 1 and their sizes.
    /// </summary>
    public static class DoubleUtility
    {
        public const double Tolerance = 1e-9;

        private static readonly IEqualityComparer<double> mComparer = new ToleranceComparer();

        public static bool Equals(double a, double b) => a == b || Math.Abs(a - b) <= Tolerance * Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));

        public static bool EqualsWithTolerance(double a, double b, double tolerance) => Math.Abs(a - b) <= tolerance;

        /// <summary>
        /// Equal to engineering precision: the values differ by no more than 1e-4 of the larger
        /// of 1 and their sizes (so absolutely near zero, relatively otherwise).
        /// </summary>
        public static bool EngineeringEquals(double a, double b) => a == b || Math.Abs(a - b) <= EngineeringTolerance * Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));

        /// <summary>
        /// The relative precision of <see cref="EngineeringEquals"/>.
        /// </summary>
        public const double EngineeringTolerance = 1e-4;

        public static bool IsZero(double value) => Math.Abs(value) <= Tolerance;

        public static bool IsZeroWithTolerance(double value, double tolerance) => Math.Abs(value) <= tolerance;

        public static bool NotZeroWithTolerance(double value, double tolerance) => !IsZeroWithTolerance(value, tolerance);

        public static bool NotZero(double value) => !IsZero(value);

        public static bool IsNanOrInfinity(double value) => double.IsNaN(value) || double.IsInfinity(value);

        public static double Min(params double[] values) => values.Min();

        /// <summary>
        /// The number the text holds (invariant culture, so "1.5" and "1e-3"), or null when it
        /// holds none.
        /// </summary>
        public static double? TryParse(string text)
        {
            return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value)
                ? value : (double?)null;
        }

        /// <summary>
        /// Clamps the value into [minimum, maximum]; true when it had to be moved.
        /// </summary>
        public static bool CorrectForRange(ref double value, double minimum, double maximum)
        {
            double before = value;
            CorrectForRangeAlways(ref value, minimum, maximum);
            return value != before;
        }

        /// <summary>
        /// Clamps the value into [minimum, maximum].
        /// </summary>
        public static void CorrectForRangeAlways(ref double value, double minimum, double maximum)
        {
            value = Math.Max(minimum, Math.Min(maximum, value));
        }

        /// <summary>
        /// An equality comparer that uses <see cref="Equals(double, double)"/>. All values share one
        /// hash code, since tolerant equality cannot be hashed.
        /// </summary>
        public static IEqualityComparer<double> EqualityComparer => mComparer;

        private class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => DoubleUtility.Equals(x, y);

            public int GetHashCode(double value) => 0;
        }
    }
}
