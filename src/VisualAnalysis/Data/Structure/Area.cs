using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A flat loaded (and optionally meshed) region bounded by vertices, with regions inside it
    /// (holes, load corridors, separately meshed parts) and the way it spans: two-way, or one-way
    /// along a global axis, along the line between two of its vertices, or parallel or
    /// perpendicular to one of its sides.
    /// </summary>
    public class Area : Panel, System.ICloneable
    {
        private const int mVersion = 1;

        private List<AreaEmbed> mEmbeds = new List<AreaEmbed>();

        public Area(string name, IEnumerable<Vertex> vertices)
            : base(name, vertices)
        {
            SpanType = SpanType.TwoWay;
            SpanSide = -1;
            IsParallelSide = true;
            LoadBraces = true;
            Mesh = MeshSettings.Default;
            MesherOptions = MesherOptions.Default;
        }

        /// <summary>
        /// A copy sharing the vertices, with copies of the embedded regions (which then belong to
        /// the copy).
        /// </summary>
        public Area(Area other)
            : base(other)
        {
            SpanType = other.SpanType;
            GlobalSpanDirection = other.GlobalSpanDirection;
            StartSpanVertex = other.StartSpanVertex;
            EndSpanVertex = other.EndSpanVertex;
            SpanSide = other.SpanSide;
            IsParallelSide = other.IsParallelSide;
            LoadBraces = other.LoadBraces;
            AutoMeshPlates = other.AutoMeshPlates;
            Mesh = other.Mesh;
            MesherOptions = other.MesherOptions;
            mEmbeds = other.mEmbeds.Select(e => new AreaEmbed(e) { Parent = this }).ToList();
        }

        public Area(BinaryReader stream, VAModel model)
            : base(string.Empty, null)
        {
            int version = ReadFile.CheckVersion(stream, "Area", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            mVertices = model.ReadVertexList(stream);
            SpanType = (SpanType)stream.ReadInt32();
            GlobalSpanDirection = stream.ReadBoolean() ? (Cartesian?)stream.ReadInt32() : null;
            StartSpanVertex = model.ReadVertex(stream);
            EndSpanVertex = model.ReadVertex(stream);
            SpanSide = stream.ReadInt32();
            IsParallelSide = stream.ReadBoolean();
            LoadBraces = stream.ReadBoolean();
            AutoMeshPlates = stream.ReadBoolean();
            Mesh = new MeshSettings(stream);
            MesherOptions = ReadMesherOptions(stream);
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
                mEmbeds.Add(new AreaEmbed(stream, model, this));
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream, VAModel model)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            model.WriteVertexList(stream, mVertices);
            stream.Write((int)SpanType);
            stream.Write(GlobalSpanDirection.HasValue);
            if (GlobalSpanDirection.HasValue)
                stream.Write((int)GlobalSpanDirection.Value);
            model.WriteVertex(stream, StartSpanVertex);
            model.WriteVertex(stream, EndSpanVertex);
            stream.Write(SpanSide);
            stream.Write(IsParallelSide);
            stream.Write(LoadBraces);
            stream.Write(AutoMeshPlates);
            Mesh.Write(stream);
            WriteMesherOptions(stream, MesherOptions);
            stream.Write(mEmbeds.Count);
            foreach (var e in mEmbeds)
                e.Write(stream, model);
            stream.Write(mVersion);
        }

        private static void WriteMesherOptions(BinaryWriter stream, MesherOptions o)
        {
            stream.Write((int)o.TriangulationAlgorithm);
            stream.Write(o.SmoothMesh);
            stream.Write(o.MinimumAngle);
            stream.WriteOptional(o.MaximumAngle);
            stream.WriteOptional(o.SegmentConstraintSpacing);
        }

        private static MesherOptions ReadMesherOptions(BinaryReader stream)
            => MesherOptions.Default.WithAlgorithm((MesherOptions.Algorithm)stream.ReadInt32()).WithSmoothMesh(stream.ReadBoolean())
                            .WithMinAngle(stream.ReadDouble()).WithMaxAngle(stream.ReadOptional()).WithSegmentConstraintSpacing(stream.ReadOptional());

        object System.ICloneable.Clone() => new Area(this);

        /// <summary>
        /// Takes every value of the template but its ID, selection and embedded regions (those are
        /// edited on their own).
        /// </summary>
        public void CopyFrom(Area template)
        {
            Name = template.Name;
            SetBoundary(template.Vertices);
            SpanType = template.SpanType;
            GlobalSpanDirection = template.GlobalSpanDirection;
            StartSpanVertex = template.StartSpanVertex;
            EndSpanVertex = template.EndSpanVertex;
            SpanSide = template.SpanSide;
            IsParallelSide = template.IsParallelSide;
            LoadBraces = template.LoadBraces;
            AutoMeshPlates = template.AutoMeshPlates;
            Mesh = template.Mesh;
            MesherOptions = template.MesherOptions;
        }

        #region Span

        public SpanType SpanType { get; set; }

        public bool IsTwoWaySpan => SpanType == SpanType.TwoWay;

        /// <summary>
        /// The global axis of a OneWayGlobal span.
        /// </summary>
        public Cartesian? GlobalSpanDirection { get; set; }

        /// <summary>
        /// The vertices whose line gives a OneWayVertex span.
        /// </summary>
        public Vertex StartSpanVertex { get; set; }

        public Vertex EndSpanVertex { get; set; }

        /// <summary>
        /// The boundary side (index of its first vertex) of a OneWaySide span; -1 for none.
        /// </summary>
        public int SpanSide { get; set; }

        /// <summary>
        /// Whether a OneWaySide span runs parallel (true) or perpendicular to the side.
        /// </summary>
        public bool IsParallelSide { get; set; }

        /// <summary>
        /// The global axes that lie in the plane of the area (the choices for a global span).
        /// </summary>
        public IEnumerable<Cartesian> PossibleGlobalDirections
        {
            get
            {
                IVector3D n = NormalDirection;
                foreach (Cartesian c in new[] { Cartesian.X, Cartesian.Y, Cartesian.Z })
                {
                    if (DoubleUtility.IsZeroWithTolerance(n.Dot(Vector3D.GlobalVector(c)), 1e-6))
                        yield return c;
                }
            }
        }

        /// <summary>
        /// The unit direction of a one-way span in the plane of the area, or null for a two-way
        /// span or one that is not fully defined.
        /// </summary>
        public IVector3D OneWaySpanDirection
        {
            get
            {
                Vector3D dir = null;
                switch (SpanType)
                {
                    case SpanType.OneWayGlobal:
                        if (GlobalSpanDirection.HasValue)
                            dir = new Vector3D(Vector3D.GlobalVector(GlobalSpanDirection.Value));
                        break;
                    case SpanType.OneWayVertex:
                        if (StartSpanVertex != null && EndSpanVertex != null && StartSpanVertex != EndSpanVertex)
                            dir = new Vector3D(EndSpanVertex, StartSpanVertex);
                        break;
                    case SpanType.OneWaySide:
                        if (SpanSide >= 0 && SpanSide < mVertices.Count)
                        {
                            dir = new Vector3D(mVertices[(SpanSide + 1) % mVertices.Count], mVertices[SpanSide]);
                            if (!IsParallelSide)
                                dir = new Vector3D(NormalDirection).Cross(dir);
                        }
                        break;
                }
                if (dir == null || dir.Normalize() != null)
                    return null;
                return dir;
            }
        }

        #endregion

        #region Regions

        /// <summary>
        /// The regions inside the area.
        /// </summary>
        public IEnumerable<AreaEmbed> SubRegions => mEmbeds;

        public IReadOnlyList<AreaEmbed> Embeds => mEmbeds;

        /// <summary>
        /// The embedded regions (holes, load regions), each selectable on its own.
        /// </summary>
        public IEnumerable<AreaEmbed> Embedments => mEmbeds;

        public void AddEmbed(AreaEmbed embed)
        {
            embed.Parent = this;
            mEmbeds.Add(embed);
        }

        public bool RemoveEmbed(AreaEmbed embed) => mEmbeds.Remove(embed);

        /// <summary>
        /// A mesh for drawing the area: its boundary inset by shrinkLength less its holes (grown
        /// by it); null when the boundary has no area.
        /// </summary>
        public BasicMesh DrawingMesh(double shrinkLength)
            => AreaMesher.DrawingMesh(Vertices, mEmbeds.Where(e => e.IsHole).Select(e => e.Vertices), shrinkLength);

        public int HoleCount => mEmbeds.Count(e => e.IsHole);

        public double HoleArea => mEmbeds.Where(e => e.IsHole).Sum(e => e.Area);

        /// <summary>
        /// The area of the load corridors.
        /// </summary>
        public double CorridorArea => mEmbeds.Where(e => e.IsLoadRegion).Sum(e => e.Area);

        /// <summary>
        /// The gross area less the holes.
        /// </summary>
        public double NetArea => GrossArea - HoleArea;

        /// <summary>
        /// True when the vertex is on the boundary or on a region's boundary.
        /// </summary>
        public new bool UsesVertex(Vertex v) => base.UsesVertex(v) || mEmbeds.Any(e => e.UsesVertex(v));

        #endregion

        #region Mesh

        /// <summary>
        /// Whether the analysis meshes the area into plates.
        /// </summary>
        public bool AutoMeshPlates { get; set; }

        /// <summary>
        /// True when the analysis generates a mesh of plates for the area (<see cref="AutoMeshPlates"/>).
        /// </summary>
        public bool GenerateMesh => AutoMeshPlates;

        /// <summary>
        /// True when the area is picked through its outline: every boundary vertex is selected,
        /// though the area itself may not be.
        /// </summary>
        public bool IsEffectivelySelected => Vertices.Count > 0 && Vertices.All(v => v.IsSelected);

        public MeshSettings Mesh { get; set; }

        public MesherOptions MesherOptions { get; set; }

        /// <summary>
        /// Whether the area's load goes to braces (members in its plane) too.
        /// </summary>
        public bool LoadBraces { get; set; }

        /// <summary>
        /// The weight of the meshed plates: the net area (less the separately meshed regions)
        /// times the thickness and unit weight of the mesh, plus those regions with their own
        /// settings; zero when the area is not meshed or the mesh is weightless.
        /// </summary>
        public double MeshedWeight
        {
            get
            {
                if (!AutoMeshPlates)
                    return 0;
                double W(MeshSettings m, double a) => m.Weightless || m.Material == null ? 0 : a * m.Thickness * m.Material.Gamma;
                var meshRegions = mEmbeds.Where(e => e.IsMeshRegion).ToList();
                return W(Mesh, NetArea - meshRegions.Sum(e => e.Area)) + meshRegions.Sum(e => W(e.Mesh, e.Area));
            }
        }

        #endregion
    }
}
