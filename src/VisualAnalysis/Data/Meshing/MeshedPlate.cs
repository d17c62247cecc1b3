using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Materials;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Meshing
{
    /// <summary>
    /// A plate made by meshing an area: not part of the model, but analysed, designed and
    /// reported like a plate, with the properties of its area's mesh settings.
    /// </summary>
    public class MeshedPlate : Plate
    {
        private const int mVersion = 1;

        public MeshedPlate(string name, IEnumerable<Node> nodes, MeshSettings settings, int areaID)
            : base(name, nodes, settings.Thickness, settings.MembraneOnly, settings.Material, settings.StiffnessFactor)
        {
            Weightless = settings.Weightless;
            AreaID = areaID;
        }

        /// <summary>
        /// Reads a plate written by <see cref="Write"/>; its corners are taken by number from the nodes.
        /// </summary>
        public MeshedPlate(BinaryReader stream, IReadOnlyList<Node> nodes)
        {
            int version = ReadFile.CheckVersion(stream, "Meshed Plate", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            AreaID = stream.ReadInt32();
            int count = stream.ReadInt32();
            var corners = new List<Node>();
            for (int i = 0; i < count; i++)
                corners.Add(nodes[stream.ReadInt32()]);
            SetNodes(corners);
            Thickness = stream.ReadDouble();
            string material = stream.ReadString();
            Material = MaterialDatabase.DB.FindMaterial(material) ?? new Material(material);
            MembraneOnly = stream.ReadBoolean();
            StiffnessFactor = stream.ReadDouble();
            Weightless = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        /// <summary>
        /// Writes the plate, its corners as their numbers in the nodes.
        /// </summary>
        public void Write(BinaryWriter stream, IReadOnlyList<Node> nodes)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            stream.Write(AreaID);
            stream.Write(NodeCount);
            foreach (var node in Nodes)
                stream.Write(nodes.ToList().IndexOf(node));
            stream.Write(Thickness);
            stream.Write(Material.ShortName);
            stream.Write(MembraneOnly);
            stream.Write(StiffnessFactor);
            stream.Write(Weightless);
            stream.Write(mVersion);
        }

        /// <summary>
        /// The ID of the area whose mesh made the plate.
        /// </summary>
        public int AreaID { get; private set; }

        /// <summary>
        /// The box around the plate's corners.
        /// </summary>
        public Box3D Bounds
        {
            get
            {
                var corners = Nodes;
                return new Box3D(new Point3D(corners.Min(n => n.X), corners.Min(n => n.Y), corners.Min(n => n.Z)),
                                 new Point3D(corners.Max(n => n.X), corners.Max(n => n.Y), corners.Max(n => n.Z)));
            }
        }
    }
}
