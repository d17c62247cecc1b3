using System;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// Check titles are matched the way the member and plate checks look them up: ignoring case.
    /// </summary>
    public static class CheckTitleExtensions
    {
        public static bool EqualTitle(this string title, string other)
        {
            return string.Equals(title, other, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
