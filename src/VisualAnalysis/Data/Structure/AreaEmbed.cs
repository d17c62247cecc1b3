using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A region inside an area (a hole, load corridor or separately meshed region), bounded by its
    /// own vertices.
    /// </summary>
    public class AreaEmbed : Panel, System.ICloneable
    {
        private const int mVersion = 1;

        public AreaEmbed(string name, Area parent, IEnumerable<Vertex> vertices, AreaEmbedType type, MeshSettings mesh)
            : base(name, vertices)
        {
            Parent = parent;
            Type = type;
            Mesh = mesh ?? MeshSettings.Default;
        }

        public AreaEmbed(AreaEmbed other)
            : base(other)
        {
            Parent = other.Parent;
            Type = other.Type;
            Mesh = other.Mesh;
        }

        /// <summary>
        /// Reads an embed written by <see cref="Write"/>; its vertices are taken from the model.
        /// </summary>
        public AreaEmbed(BinaryReader stream, VAModel model, Area parent)
            : base(string.Empty, null)
        {
            int version = ReadFile.CheckVersion(stream, "AreaEmbed", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            mVertices = model.ReadVertexList(stream);
            Type = (AreaEmbedType)stream.ReadInt32();
            Mesh = new MeshSettings(stream);
            Parent = parent;
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream, VAModel model)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            model.WriteVertexList(stream, mVertices);
            stream.Write((int)Type);
            Mesh.Write(stream);
            stream.Write(mVersion);
        }

        object System.ICloneable.Clone() => new AreaEmbed(this);

        /// <summary>
        /// Takes the template's name, boundary, type and mesh settings (not its ID, selection or parent).
        /// </summary>
        public void CopyFrom(AreaEmbed template)
        {
            Name = template.Name;
            SetBoundary(template.Vertices);
            Type = template.Type;
            Mesh = template.Mesh;
        }

        /// <summary>
        /// The area the region lies in.
        /// </summary>
        public Area Parent { get; set; }

        public AreaEmbedType Type { get; set; }

        /// <summary>
        /// The mesh settings of a Mesh or LoadAndMesh region.
        /// </summary>
        public MeshSettings Mesh { get; set; }

        /// <summary>
        /// The area of the region.
        /// </summary>
        public double Area => GrossArea;

        public override bool CanHaveSides => true;

        public bool IsHole => Type == AreaEmbedType.Hole;

        public bool IsLoadRegion => Type == AreaEmbedType.Load || Type == AreaEmbedType.LoadAndMesh;

        public bool IsMeshRegion => Type == AreaEmbedType.Mesh || Type == AreaEmbedType.LoadAndMesh;
    }
}
