namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// DoubleUtility's tests as extension methods (value.IsZero()). They live apart because a
    /// "using static DoubleUtility" imports plain static methods only, and callers use both forms.
    /// </summary>
    public static class DoubleExtensions
    {
        public static bool IsZero(this double value) => DoubleUtility.IsZero(value);
    }
}
