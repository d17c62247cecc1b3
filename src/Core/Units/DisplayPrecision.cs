namespace IXRARIX.Core.Units
{
    /// <summary>
    /// The limits of the display precision, the number of decimals values are shown with
    /// (<see cref="Unit.DisplayDecimalPlaces"/>).
    /// </summary>
    public static class DisplayPrecision
    {
        /// <summary>
        /// The most decimals a value can be shown with (the Display Precision preference's maximum).
        /// </summary>
        public const int MaxDecimals = 7;

        /// <summary>
        /// The tool tip of a control that sets the display precision.
        /// </summary>
        public static string PrecisionTooltip => "The number of decimal places values are shown with (0 to " + MaxDecimals + ").";
    }
}
