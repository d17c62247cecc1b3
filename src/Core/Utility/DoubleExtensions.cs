namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// DoubleUtility's tests as extension methods (value.IsZero()). They live apart because a
    /// "using static DoubleUtility" imports plain static methods only, and callers use both forms.
    /// </summary>
    public static class DoubleExtensions
    {
        public static bool IsZero(this double value) => DoubleUtility.IsZero(value);

        /// <summary>
        /// Whether the value is outside DoubleUtility's zero tolerance.
        /// </summary>
        public static bool NotZero(this double value) => !DoubleUtility.IsZero(value);

        /// <summary>
        /// Whether the two values differ by more than DoubleUtility's relative tolerance.
        /// </summary>
        public static bool NotEquals(this double value, double other) => !DoubleUtility.Equals(value, other);

        /// <summary>
        /// The angle in degrees converted to radians.
        /// </summary>
        public static double ToRadians(this double degrees) => degrees * System.Math.PI / 180.0;
    }
}
