namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// The settings of the soil spring generator: springs supporting the selected plates (and
    /// the meshes of the selected areas) on soil of the given modulus of subgrade reaction.
    /// Each node gets a spring normal to its plates whose stiffness is the modulus times the
    /// node's tributary area.
    /// </summary>
    public class SoilSpringGenerator
    {
        public SoilSpringGenerator(double subgradeModulus, bool compressionOnly, bool bottomFace)
        {
            SubgradeModulus = subgradeModulus;
            CompressionOnly = compressionOnly;
            BottomFace = bottomFace;
        }

        /// <summary>
        /// The modulus of subgrade reaction (force per area per displacement).
        /// </summary>
        public double SubgradeModulus { get; set; }

        /// <summary>
        /// Whether the soil only pushes (the springs act in compression only).
        /// </summary>
        public bool CompressionOnly { get; set; }

        /// <summary>
        /// Whether the soil is under the bottom face of the areas' meshes (else the top face).
        /// </summary>
        public bool BottomFace { get; set; }

        /// <summary>
        /// Why the settings cannot be used, or null.
        /// </summary>
        public string IsValid()
        {
            return SubgradeModulus > 0 ? null : "The modulus of subgrade reaction must be positive.";
        }
    }
}
