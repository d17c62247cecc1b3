using IXRARIX.Data.Materials;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// The settings of a CAD import, made by <see cref="CadImportOptionBuilder"/>.
    /// </summary>
    public class CadImportOptions
    {
        public CadImportOptions(double multiplier, int arcDivisions, bool centerAtOrigin, Material defaultMaterial)
        {
            CadMultiplier = multiplier;
            ArcDivisions = arcDivisions;
            CenterAtOrigin = centerAtOrigin;
            DefaultMaterial = defaultMaterial;
        }

        /// <summary>
        /// Turns the file's coordinates into model inches.
        /// </summary>
        public double CadMultiplier { get; }

        /// <summary>
        /// The number of straight segments an arc or circle is drawn with.
        /// </summary>
        public int ArcDivisions { get; }

        /// <summary>
        /// Whether the centre of the file's bounds is moved to the model origin.
        /// </summary>
        public bool CenterAtOrigin { get; }

        /// <summary>
        /// The material of the imported shapes.
        /// </summary>
        public Material DefaultMaterial { get; }
    }
}
