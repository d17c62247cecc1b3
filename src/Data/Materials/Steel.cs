namespace IXRARIX.Data.Materials
{
    /// <summary>
    /// A structural steel.
    /// </summary>
    public class Steel : Material
    {
        public Steel(string shortName)
            : this(shortName, 29000, 0.3, 0.490 / 1728, 6.5e-6)
        {
        }

        public Steel(string shortName, double e, double nu, double gamma, double alpha)
            : base("Steel\\" + shortName, shortName, e, nu, gamma, alpha)
        {
        }

        /// <summary>
        /// ASTM A992, the usual grade of rolled wide-flange shapes.
        /// </summary>
        public static Steel Default { get; } = new Steel("A992");
    }
}
