namespace IXRARIX.Design.Members.Model
{
    /// <summary>
    /// Names of the bracing enumerations as the program shows them.
    /// </summary>
    public static class BraceEnums
    {
        /// <summary>
        /// The name of a kind of bracing, e.g. "At Connecting Members".
        /// </summary>
        public static string DisplayName(BraceType type)
        {
            switch (type)
            {
                case BraceType.AtIntersections:
                    return "At Connecting Members";
                case BraceType.Continuous:
                    return "Continuous";
                default:
                    return "None (Ends Only)";
            }
        }
    }
}
