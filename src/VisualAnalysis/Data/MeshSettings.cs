using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Materials;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The properties of the plates made when an area (or a meshed embed) is meshed, and of the
    /// soil springs put under its mesh nodes. Immutable: each With method returns a changed copy,
    /// and two settings with the same values are equal. Lengths are in inches, the subgrade modulus
    /// in kips per cubic inch and the stiffness factor a fraction (1 = full stiffness).
    /// </summary>
    public sealed class MeshSettings : IEquatable<MeshSettings>
    {
        private const int VERSION = 1;

        public MeshSettings(double thickness, Material material, bool membraneOnly, bool weightless, double stiffnessFactor,
            bool overrideSize, double maxElementArea, bool createSoilSprings, bool soilSpringBottomFace, double soilSubgrade)
        {
            Thickness = thickness;
            Material = material;
            MembraneOnly = membraneOnly;
            Weightless = weightless;
            StiffnessFactor = stiffnessFactor;
            OverrideSize = overrideSize;
            MaxElementArea = maxElementArea;
            CreateSoilSprings = createSoilSprings;
            SoilSpringBottomFace = soilSpringBottomFace;
            SoilSubgrade = soilSubgrade;
        }

        /// <summary>
        /// Reads the settings <see cref="Write"/> wrote. The material is looked up by its short name
        /// in the material database; a name the database lacks gets a material of that name.
        /// </summary>
        public MeshSettings(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "Mesh Settings", VERSION);
            Thickness = stream.ReadDouble();
            string material = stream.ReadString();
            Material = MaterialDatabase.DB.FindMaterial(material) ?? new Material(material);
            MembraneOnly = stream.ReadBoolean();
            Weightless = stream.ReadBoolean();
            StiffnessFactor = stream.ReadDouble();
            OverrideSize = stream.ReadBoolean();
            MaxElementArea = stream.ReadDouble();
            CreateSoilSprings = stream.ReadBoolean();
            SoilSpringBottomFace = stream.ReadBoolean();
            SoilSubgrade = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        /// <summary>
        /// 6 in thick plates of the default material at full stiffness, with weight and bending, the
        /// project's element size (1 ft² if overridden), and no soil springs (100 pci on the bottom face
        /// once they are turned on).
        /// </summary>
        public static MeshSettings Default { get; } = new MeshSettings(6.0, Steel.Default, false, false, 1.0, false, 144.0, false, true, 0.1);

        /// <summary>
        /// Thickness of the generated plates.
        /// </summary>
        public double Thickness { get; }

        /// <summary>
        /// Material of the generated plates.
        /// </summary>
        public Material Material { get; }

        /// <summary>
        /// The generated plates carry only in-plane force, with no out-of-plane bending.
        /// </summary>
        public bool MembraneOnly { get; }

        /// <summary>
        /// The weight of the generated plates is left out of the analysis.
        /// </summary>
        public bool Weightless { get; }

        /// <summary>
        /// The fraction of the plates' bending and membrane stiffness used.
        /// </summary>
        public double StiffnessFactor { get; }

        /// <summary>
        /// When set, <see cref="MaxElementArea"/> replaces the project's maximum element area for this area.
        /// </summary>
        public bool OverrideSize { get; }

        /// <summary>
        /// The largest plate element area wanted, used only while <see cref="OverrideSize"/> is set.
        /// </summary>
        public double MaxElementArea { get; }

        /// <summary>
        /// Springs representing soil are put under the mesh nodes.
        /// </summary>
        public bool CreateSoilSprings { get; }

        /// <summary>
        /// The soil touches the bottom (-Z) face of the area; otherwise its top (+Z) face.
        /// </summary>
        public bool SoilSpringBottomFace { get; }

        /// <summary>
        /// The modulus of subgrade reaction of the soil springs (force per area per displacement).
        /// </summary>
        public double SoilSubgrade { get; }

        public MeshSettings WithThickness(double thickness) => new MeshSettings(thickness, Material, MembraneOnly, Weightless, StiffnessFactor, OverrideSize, MaxElementArea, CreateSoilSprings, SoilSpringBottomFace, SoilSubgrade);

        public MeshSettings WithMaterial(Material material) => new MeshSettings(Thickness, material, MembraneOnly, Weightless, StiffnessFactor, OverrideSize, MaxElementArea, CreateSoilSprings, SoilSpringBottomFace, SoilSubgrade);

        public MeshSettings WithMembraneOnly(bool membraneOnly) => new MeshSettings(Thickness, Material, membraneOnly, Weightless, StiffnessFactor, OverrideSize, MaxElementArea, CreateSoilSprings, SoilSpringBottomFace, SoilSubgrade);

        public MeshSettings WithWeightless(bool weightless) => new MeshSettings(Thickness, Material, MembraneOnly, weightless, StiffnessFactor, OverrideSize, MaxElementArea, CreateSoilSprings, SoilSpringBottomFace, SoilSubgrade);

        public MeshSettings WithStiffnessFactor(double stiffnessFactor) => new MeshSettings(Thickness, Material, MembraneOnly, Weightless, stiffnessFactor, OverrideSize, MaxElementArea, CreateSoilSprings, SoilSpringBottomFace, SoilSubgrade);

        public MeshSettings WithOverrideSize(bool overrideSize) => new MeshSettings(Thickness, Material, MembraneOnly, Weightless, StiffnessFactor, overrideSize, MaxElementArea, CreateSoilSprings, SoilSpringBottomFace, SoilSubgrade);

        public MeshSettings WithElementArea(double maxElementArea) => new MeshSettings(Thickness, Material, MembraneOnly, Weightless, StiffnessFactor, OverrideSize, maxElementArea, CreateSoilSprings, SoilSpringBottomFace, SoilSubgrade);

        public MeshSettings WithCreateSoilSprings(bool createSoilSprings) => new MeshSettings(Thickness, Material, MembraneOnly, Weightless, StiffnessFactor, OverrideSize, MaxElementArea, createSoilSprings, SoilSpringBottomFace, SoilSubgrade);

        public MeshSettings WithSoilSpringsBottomFace(bool bottomFace) => new MeshSettings(Thickness, Material, MembraneOnly, Weightless, StiffnessFactor, OverrideSize, MaxElementArea, CreateSoilSprings, bottomFace, SoilSubgrade);

        public MeshSettings WithSoilSubgrade(double soilSubgrade) => new MeshSettings(Thickness, Material, MembraneOnly, Weightless, StiffnessFactor, OverrideSize, MaxElementArea, CreateSoilSprings, SoilSpringBottomFace, soilSubgrade);

        /// <summary>
        /// Writes the settings, the material by its short name.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(VERSION);
            stream.Write(Thickness);
            stream.Write(Material.ShortName);
            stream.Write(MembraneOnly);
            stream.Write(Weightless);
            stream.Write(StiffnessFactor);
            stream.Write(OverrideSize);
            stream.Write(MaxElementArea);
            stream.Write(CreateSoilSprings);
            stream.Write(SoilSpringBottomFace);
            stream.Write(SoilSubgrade);
            stream.Write(VERSION);
        }

        /// <summary>
        /// Equal when every value is equal; materials compare by short name.
        /// </summary>
        public bool Equals(MeshSettings other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Thickness == other.Thickness
                && Material.ShortName == other.Material.ShortName
                && MembraneOnly == other.MembraneOnly
                && Weightless == other.Weightless
                && StiffnessFactor == other.StiffnessFactor
                && OverrideSize == other.OverrideSize
                && MaxElementArea == other.MaxElementArea
                && CreateSoilSprings == other.CreateSoilSprings
                && SoilSpringBottomFace == other.SoilSpringBottomFace
                && SoilSubgrade == other.SoilSubgrade;
        }

        public override bool Equals(object obj) => Equals(obj as MeshSettings);

        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.Add(Thickness);
            hash.Add(Material.ShortName);
            hash.Add(MembraneOnly);
            hash.Add(Weightless);
            hash.Add(StiffnessFactor);
            hash.Add(OverrideSize);
            hash.Add(MaxElementArea);
            hash.Add(CreateSoilSprings);
            hash.Add(SoilSpringBottomFace);
            hash.Add(SoilSubgrade);
            return hash.ToHashCode();
        }
    }
}
