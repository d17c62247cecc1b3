namespace IXRARIX.Data.Materials
{
    /// <summary>
    /// A structural material, known by its short name (such as "A992") and found in the library by
    /// its path ("Steel\A992"), with the properties the analysis uses, in the program's internal
    /// units (kip, in).
    /// </summary>
    public class Material : IMaterial
    {
        public Material(string shortName)
            : this(shortName, shortName, 0, 0, 0, 0)
        {
        }

        public Material(string path, string shortName, double e, double nu, double gamma, double alpha)
        {
            Path = path;
            ShortName = shortName;
            E = e;
            Nu = nu;
            Gamma = gamma;
            Alpha = alpha;
        }

        public string ShortName { get; }

        /// <summary>
        /// The material's place in the library: its family, a backslash, then its short name.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Young's modulus (ksi).
        /// </summary>
        public double E { get; }

        /// <summary>
        /// Poisson's ratio.
        /// </summary>
        public double Nu { get; }

        /// <summary>
        /// The shear modulus, from E and Poisson's ratio.
        /// </summary>
        public double G => E / (2 * (1 + Nu));

        /// <summary>
        /// The weight of a unit volume (kip/in³).
        /// </summary>
        public double Gamma { get; }

        /// <summary>
        /// The coefficient of thermal expansion (per degree).
        /// </summary>
        public double Alpha { get; }

        public bool IsConcrete() => Path.StartsWith("Concrete");

        /// <summary>
        /// The colour the views draw the material in, by its family (the first part of its path):
        /// concrete light grey, wood tan, aluminum silver, steel and other materials steel blue-grey.
        /// </summary>
        public System.Drawing.Color Color
        {
            get
            {
                string family = (Path ?? string.Empty).Split('\\')[0];
                switch (family)
                {
                    case "Concrete": return System.Drawing.Color.FromArgb(190, 190, 185);
                    case "Wood": return System.Drawing.Color.FromArgb(205, 170, 125);
                    case "Aluminum": return System.Drawing.Color.FromArgb(200, 205, 210);
                    default: return System.Drawing.Color.FromArgb(120, 135, 155);
                }
            }
        }

        public override string ToString() => ShortName;
    }
}
