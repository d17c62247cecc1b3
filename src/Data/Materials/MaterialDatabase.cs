using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Materials
{
    /// <summary>
    /// The materials the user can choose from: the program's default steel, the library read from
    /// Materials.csv beside the program, and the custom materials added since.
    /// </summary>
    public class MaterialDatabase
    {
        public const string FileName = "Materials.csv";

        private readonly List<Material> mMaterials = new List<Material> { Steel.Default };

        public static MaterialDatabase DB { get; } = new MaterialDatabase();

        public static string DefaultPath => System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "Materials", FileName);

        public IReadOnlyList<Material> Materials => mMaterials;

        /// <summary>
        /// Reads the library file into <see cref="DB"/>; each line that cannot be read is an error.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadDatabase()
        {
            var errors = new List<BaseDataError>();
            if (!File.Exists(DefaultPath))
            {
                errors.Add(new BaseDataError($"The material library {DefaultPath} is missing."));
                return errors;
            }
            foreach (var line in File.ReadLines(DefaultPath).Where(l => !string.IsNullOrWhiteSpace(l) && !l.StartsWith("#")))
            {
                var f = line.Split(',');
                double[] v = new double[4];
                if (f.Length != 5 || !Enumerable.Range(0, 4).All(i => double.TryParse(f[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])))
                {
                    errors.Add(new BaseDataError($"Bad material line in {FileName}: {line}", new FileInfo(DefaultPath)));
                    continue;
                }
                string family = f[0].Split('\\')[0], name = f[0].Split('\\').Last();
                double gamma = v[2] / 1000 / 1728;
                DB.Add(family == "Concrete" ? new Concrete(name, Concrete.StrengthFor(v[0]), v[0], v[1], gamma, v[3])
                    : family == "Steel" ? new Steel(name, v[0], v[1], gamma, v[3])
                    : new Material(f[0], name, v[0], v[1], gamma, v[3]));
            }
            return errors;
        }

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

        /// <summary>
        /// Adds the material, or replaces the one of the same short name.
        /// </summary>
        public void Add(Material material)
        {
            Remove(material);
            mMaterials.Add(material);
        }

        public bool Remove(Material material) => mMaterials.RemoveAll(m => string.Equals(m.ShortName, material?.ShortName, StringComparison.OrdinalIgnoreCase)) > 0;
    }
}
