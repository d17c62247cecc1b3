namespace IXRARIX.Data.Materials
{
    /// <summary>
    /// A structural steel.
    /// </summary>
    public class Steel : Material
    {
        public Steel(string shortName)
            : base(shortName)
        {
        }

        /// <summary>
        /// ASTM A992, the usual grade of rolled wide-flange shapes.
        /// </summary>
        public static Steel Default { get; } = new Steel("A992");
    }
}
