using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A boundary edge between two vertices, shared by the areas (and embedded regions) that
    /// have both vertices next to each other on their boundary. It carries a support for the
    /// mesh nodes along it. As a vector it points from V1 to V2.
    /// </summary>
    public class AreaSide : StructureObject, IVector3D, System.ICloneable
    {
        private const int mVersion = 1;

        public AreaSide(string name, Vertex v1, Vertex v2, VAModel model)
            : base(name)
        {
            V1 = v1;
            V2 = v2;
            Model = model;
            Support = new SupportCondition();
        }

        public AreaSide(AreaSide other)
            : base(other)
        {
            V1 = other.V1;
            V2 = other.V2;
            Model = other.Model;
            Support = new SupportCondition(other.Support);
            OverrideUserNodeSupports = other.OverrideUserNodeSupports;
        }

        public AreaSide(BinaryReader stream, VAModel model)
            : base(string.Empty)
        {
            int version = ReadFile.CheckVersion(stream, "AreaSide", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            V1 = model.ReadVertex(stream);
            V2 = model.ReadVertex(stream);
            Support = new SupportCondition(stream);
            OverrideUserNodeSupports = stream.ReadBoolean();
            Model = model;
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream, VAModel model)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            model.WriteVertex(stream, V1);
            model.WriteVertex(stream, V2);
            Support.Write(stream);
            stream.Write(OverrideUserNodeSupports);
            stream.Write(mVersion);
        }

        public AreaSide Clone() => new AreaSide(this);

        object System.ICloneable.Clone() => new AreaSide(this);

        /// <summary>
        /// Takes every value of the template but its ID and selection.
        /// </summary>
        public void CopyFrom(AreaSide template)
        {
            Name = template.Name;
            V1 = template.V1;
            V2 = template.V2;
            Support = new SupportCondition(template.Support);
            OverrideUserNodeSupports = template.OverrideUserNodeSupports;
        }

        /// <summary>
        /// The model whose areas the side borders.
        /// </summary>
        public VAModel Model { get; set; }

        public Vertex V1 { get; set; }

        public Vertex V2 { get; set; }

        public SupportCondition Support { get; set; }

        /// <summary>
        /// When set, the side's support replaces the supports of the nodes along it.
        /// </summary>
        public bool OverrideUserNodeSupports { get; set; }

        public IPoint3D StartPoint => V1;

        public IPoint3D EndPoint => V2;

        public double Length => V1.DistanceTo(V2);

        public IPoint3D MidPoint() => new Point3D((V1.X + V2.X) / 2, (V1.Y + V2.Y) / 2, (V1.Z + V2.Z) / 2);

        public double X => V2.X - V1.X;

        public double Y => V2.Y - V1.Y;

        public double Z => V2.Z - V1.Z;

        /// <summary>
        /// True when the point lies on the side between its vertices (the vertices included),
        /// within the model's nodal tolerance.
        /// </summary>
        public bool IsOnSegment(IPoint3D point)
        {
            double tolerance = Model?.NodalTolerance ?? 0.01;
            double lengthSquared = X * X + Y * Y + Z * Z;
            double t = lengthSquared == 0 ? 0 : ((point.X - V1.X) * X + (point.Y - V1.Y) * Y + (point.Z - V1.Z) * Z) / lengthSquared;
            t = Math.Max(0, Math.Min(1, t));
            var nearest = new Point3D(V1.X + t * X, V1.Y + t * Y, V1.Z + t * Z);
            return nearest.IsClose(point, tolerance);
        }

        /// <summary>
        /// True when the boundary has the side's vertices next to each other (either order).
        /// </summary>
        public bool IsOn(IVertexBoundary boundary)
        {
            var verts = boundary.ToList();
            for (int i = 0; i < verts.Count; i++)
            {
                Vertex a = verts[i], b = verts[(i + 1) % verts.Count];
                if ((a == V1 && b == V2) || (a == V2 && b == V1))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The areas the side borders.
        /// </summary>
        public IEnumerable<Area> Areas => Model?.Areas.Where(a => IsOn(a)) ?? Enumerable.Empty<Area>();

        /// <summary>
        /// The embedded regions the side borders.
        /// </summary>
        public IReadOnlyList<AreaEmbed> Embeds => (Model?.Areas.SelectMany(a => a.Embeds).Where(e => IsOn(e)) ?? Enumerable.Empty<AreaEmbed>()).ToList();

        /// <summary>
        /// The outlines the side lies on: the areas and the embedded regions it borders.
        /// </summary>
        public IEnumerable<Panel> Boundaries => Areas.Cast<Panel>().Concat(Embeds);

        /// <summary>
        /// True when the side joins the two vertices (either order).
        /// </summary>
        public bool Joins(Vertex a, Vertex b) => (V1 == a && V2 == b) || (V1 == b && V2 == a);
    }
}
