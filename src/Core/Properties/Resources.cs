namespace IXRARIX.Core.Properties
{
    /// <summary>
    /// The engineering library's message strings.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// For a switch over an enum that meets a value it has no case for.
        /// </summary>
        public static string AddedANewEnumValue => "A new enum value was added without a case to handle it.";
    }
}
