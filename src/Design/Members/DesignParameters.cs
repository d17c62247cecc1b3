namespace IXRARIX.Design.Members
{
    /// <summary>
    /// Names shared by the design parameter grids.
    /// </summary>
    public static class DesignParameters
    {
        /// <summary>
        /// The category UIDesignParameters gives a row that has none of its own; each code's grid
        /// renames it to its own main category ("Steel", "Wood"...).
        /// </summary>
        public const string PlaceholderCategory = "Change This";
    }
}
