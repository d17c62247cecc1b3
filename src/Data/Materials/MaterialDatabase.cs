using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Materials
{
    /// <summary>
    /// The materials the user can choose from; it starts with the program's default steel.
    /// </summary>
    public class MaterialDatabase
    {
        private readonly List<Material> mMaterials = new List<Material> { Steel.Default };

        public static MaterialDatabase DB { get; } = new MaterialDatabase();

        public IReadOnlyList<Material> Materials => mMaterials;

        /// <summary>
        /// The material named by the last part of the path ("Steel\A992" or "A992"), ignoring
        /// case; null when there is none.
        /// </summary>
        public Material FindMaterial(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;
            string name = path.Split('\\', '/').Last().Trim();
            return mMaterials.FirstOrDefault(m => string.Equals(m.ShortName, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
