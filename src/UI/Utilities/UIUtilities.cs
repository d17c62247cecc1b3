using IXRARIX.Core.Units;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Display settings the user steps through from the ribbon.
    /// </summary>
    public static class UIUtilities
    {
        /// <summary>
        /// The most decimal places the precision button goes to before it starts again at none.
        /// </summary>
        public const int MaxDecimalPlaces = 6;

        /// <summary>
        /// Shows one more decimal place in every displayed value; past <see cref="MaxDecimalPlaces"/>
        /// it goes back to none. The caller broadcasts the units change.
        /// </summary>
        public static void IncrementDecimals()
        {
            Unit.DisplayDecimalPlaces = Unit.DisplayDecimalPlaces >= MaxDecimalPlaces ? 0 : Unit.DisplayDecimalPlaces + 1;
        }
    }
}
