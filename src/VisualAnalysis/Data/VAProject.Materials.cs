using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Data.Materials;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The project's material library: the materials the user added to this project, beside
    /// those of the program's material database.
    /// </summary>
    public partial class VAProject
    {
        private readonly List<Material> mMaterials = new List<Material>();

        /// <summary>
        /// The materials added to this project.
        /// </summary>
        public IEnumerable<Material> Materials => mMaterials;

        /// <summary>
        /// The material of this name in the project's library or the material database, or null.
        /// </summary>
        private Material FindLibraryMaterial(string shortName)
        {
            return mMaterials.FirstOrDefault(m => m.ShortName == shortName)
                ?? MaterialDatabase.DB.Materials.FirstOrDefault(m => m.ShortName == shortName);
        }

        /// <summary>
        /// Adds a material to the library; a name already in use is refused.
        /// </summary>
        public Change AddMaterial(Material material)
        {
            if (material == null || string.IsNullOrWhiteSpace(material.ShortName))
            {
                return Refuse("The material needs a name.");
            }
            if (FindLibraryMaterial(material.ShortName) != null)
            {
                return Refuse($"A material named {material.ShortName} already exists.");
            }
            mMaterials.Add(material);
            return new Change(ChangeType.Data);
        }

        /// <summary>
        /// Removes a material from the library; refused while a member, plate or cable uses it
        /// (replace it instead).
        /// </summary>
        public Change RemoveMaterial(Material material)
        {
            if (material == null || !mMaterials.Contains(material))
            {
                return Refuse($"Material {material?.ShortName} is not in the project's library.");
            }
            if (ObjectsUsing(material).Any())
            {
                return Refuse($"Material {material.ShortName} is in use; replace it instead.");
            }
            mMaterials.Remove(material);
            return new Change(ChangeType.Data);
        }

        /// <summary>
        /// Every member, plate and cable using <paramref name="remove"/> (and the next-object
        /// templates) takes <paramref name="add"/>; <paramref name="remove"/> leaves the library and
        /// <paramref name="add"/> joins it when it is new.
        /// </summary>
        public Change ReplaceMaterial(Material remove, Material add)
        {
            if (remove == null || add == null || remove == add)
            {
                return Refuse("Choose the material to replace and a different one to replace it with.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var item in ObjectsUsing(remove).ToList())
            {
                switch (item)
                {
                    case Structure.Member m: m.Material = add; break;
                    case Structure.Plate p: p.Material = add; break;
                    case Structure.Cable c: c.Material = add; break;
                }
                change.Modify(item);
            }
            if (mModel.NextMemberTemplate?.Material == remove)
                mModel.NextMemberTemplate.Material = add;
            if (mModel.NextPlateTemplate?.Material == remove)
                mModel.NextPlateTemplate.Material = add;
            mMaterials.Remove(remove);
            if (!mMaterials.Contains(add) && FindLibraryMaterial(add.ShortName) == null)
            {
                mMaterials.Add(add);
            }
            return Done(change);
        }

        private IEnumerable<Structure.StructureObject> ObjectsUsing(Material material)
        {
            return mModel.Members.Where(m => m.Material == material).Cast<Structure.StructureObject>()
                .Concat(mModel.Plates.Where(p => p.Material == material))
                .Concat(mModel.Cables.Where(c => c.Material == material));
        }

        /// <summary>
        /// Writes the library: each material's path, name and properties.
        /// </summary>
        private void WriteMaterials(BinaryWriter stream)
        {
            stream.Write(mMaterials.Count);
            foreach (var material in mMaterials)
            {
                stream.Write(material.Path ?? string.Empty);
                stream.Write(material.ShortName ?? string.Empty);
                stream.Write(material.E);
                stream.Write(material.Nu);
                stream.Write(material.Gamma);
                stream.Write(material.Alpha);
            }
        }

        /// <summary>
        /// Reads the library written by <see cref="WriteMaterials"/>. The model knows its materials
        /// by name alone, so its objects (and templates) of a library material's name take that
        /// material.
        /// </summary>
        private void ReadMaterials(BinaryReader stream)
        {
            mMaterials.Clear();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var material = new Material(stream.ReadString(), stream.ReadString(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
                mMaterials.Add(material);
                bool Named(Material m) => m?.ShortName == material.ShortName;
                foreach (var member in mModel.Members.Append(mModel.NextMemberTemplate).Where(m => Named(m?.Material)))
                    member.Material = material;
                foreach (var plate in mModel.Plates.Append(mModel.NextPlateTemplate).Where(p => Named(p?.Material)))
                    plate.Material = material;
                foreach (var cable in mModel.Cables.Where(c => Named(c.Material)))
                    cable.Material = material;
            }
        }
    }
}
