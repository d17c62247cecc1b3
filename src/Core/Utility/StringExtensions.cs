namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Small helpers on strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The text, or null when it is null, empty or only white space (so that ?? can supply a
        /// fallback).
        /// </summary>
        public static string NullIfWhiteSpace(this string text) => string.IsNullOrWhiteSpace(text) ? null : text;
    }
}
