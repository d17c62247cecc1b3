using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Materials;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A triangular or quadrilateral plate (shell) element on three or four nodes, with its
    /// thickness and material, optional membrane-only behaviour, a stiffness factor and releases
    /// of its corners' degrees of freedom. Local axes: x from the first node toward the second,
    /// z the normal by the right-hand rule over the node order, y = z × x.
    /// </summary>
    public class Plate : StructureObject, System.ICloneable
    {
        private const int mVersion = 1;

        // The default nodal tolerance of a project (VACriteria), used by IsPointContained.
        private const double mContainmentTolerance = 0.01;

        private Node[] mNodes = new Node[4];
        private bool[,] mReleases = new bool[4, 6];

        public Plate()
            : base(string.Empty)
        {
            Material = Steel.Default;
            Thickness = 1;
            StiffnessFactor = 1;
        }

        public Plate(string name, List<Node> nodes, double thickness, bool membraneOnly, Material material)
            : this(name, nodes, thickness, membraneOnly, material, 1.0)
        {
        }

        public Plate(string name, IEnumerable<Node> nodes, double thickness, bool membraneOnly, Material material, double stiffnessFactor)
            : base(name)
        {
            var list = nodes.ToList();
            for (int i = 0; i < Math.Min(4, list.Count); i++)
                mNodes[i] = list[i];
            Thickness = thickness;
            MembraneOnly = membraneOnly;
            Material = material;
            StiffnessFactor = stiffnessFactor;
        }

        public Plate(Plate other)
            : base(other)
        {
            mNodes = (Node[])other.mNodes.Clone();
            mReleases = (bool[,])other.mReleases.Clone();
            Thickness = other.Thickness;
            Material = other.Material;
            MembraneOnly = other.MembraneOnly;
            StiffnessFactor = other.StiffnessFactor;
            Weightless = other.Weightless;
        }

        public Plate(BinaryReader stream, VAModel model)
            : this()
        {
            int version = ReadFile.CheckVersion(stream, "Plate", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
                mNodes[i] = model.ReadNode(stream);
            for (int i = 0; i < 4; i++)
                for (int d = 0; d < 6; d++)
                    mReleases[i, d] = stream.ReadBoolean();
            Thickness = stream.ReadDouble();
            Material = model.ReadMaterial(stream);
            MembraneOnly = stream.ReadBoolean();
            StiffnessFactor = stream.ReadDouble();
            Weightless = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream, VAModel model)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            stream.Write(NodeCount);
            for (int i = 0; i < NodeCount; i++)
                model.WriteNode(stream, mNodes[i]);
            for (int i = 0; i < 4; i++)
                for (int d = 0; d < 6; d++)
                    stream.Write(mReleases[i, d]);
            stream.Write(Thickness);
            model.WriteMaterial(stream, Material);
            stream.Write(MembraneOnly);
            stream.Write(StiffnessFactor);
            stream.Write(Weightless);
            stream.Write(mVersion);
        }

        object System.ICloneable.Clone() => new Plate(this);

        /// <summary>
        /// Takes every value of the template but its ID and selection.
        /// </summary>
        public void CopyFrom(Plate template)
        {
            Name = template.Name;
            mNodes = (Node[])template.mNodes.Clone();
            mReleases = (bool[,])template.mReleases.Clone();
            Thickness = template.Thickness;
            Material = template.Material;
            MembraneOnly = template.MembraneOnly;
            StiffnessFactor = template.StiffnessFactor;
            Weightless = template.Weightless;
        }

        /// <summary>
        /// The corner nodes in order.
        /// </summary>
        public IReadOnlyList<Node> Nodes => ReferencedNodes.ToList();

        /// <summary>
        /// Replaces the corner nodes (three or four).
        /// </summary>
        public void SetNodes(IEnumerable<Node> nodes)
        {
            mNodes = new Node[4];
            var list = nodes.ToList();
            for (int i = 0; i < Math.Min(4, list.Count); i++)
                mNodes[i] = list[i];
        }

        public double Thickness { get; set; }

        public Material Material { get; set; }

        /// <summary>
        /// True when the plate carries only in-plane (membrane) forces, no bending.
        /// </summary>
        public bool MembraneOnly { get; set; }

        /// <summary>
        /// The factor (1 = full) on the plate's stiffness.
        /// </summary>
        public double StiffnessFactor { get; set; }

        public bool Weightless { get; set; }

        /// <summary>
        /// 3 or 4.
        /// </summary>
        public int NodeCount => mNodes.Count(n => n != null);

        /// <summary>
        /// The corners (the plate's nodes), in order.
        /// </summary>
        public IReadOnlyList<IPoint3D> CornerPoints => ReferencedNodes.Cast<IPoint3D>().ToList();

        public int CornerCount => NodeCount;

        /// <summary>
        /// The length of the plate's shortest side.
        /// </summary>
        public double ShortestSide
        {
            get
            {
                var corners = ReferencedNodes.ToList();
                if (corners.Count < 2)
                    return 0;
                return Enumerable.Range(0, corners.Count).Min(i => corners[i].DistanceTo(corners[(i + 1) % corners.Count]));
            }
        }

        public bool IsATriangle => NodeCount == 3;

        /// <summary>
        /// The corner node at the index (0 to 3).
        /// </summary>
        public Node ReferencedNode(int index) => index >= 0 && index < 4 ? mNodes[index] : null;

        /// <summary>
        /// Sets the corner node at the index.
        /// </summary>
        public void ReferencedNode(int index, Node node)
        {
            mNodes[index] = node;
        }

        public IEnumerable<Node> ReferencedNodes => mNodes.Where(n => n != null);

        /// <summary>
        /// True when the degree of freedom at the corner is released from the node.
        /// </summary>
        public bool IsReleased(int corner, GlobalDOF dof) => mReleases[corner, (int)dof];

        public void Release(int corner, GlobalDOF dof, bool released)
        {
            mReleases[corner, (int)dof] = released;
        }

        public bool HasReleases => mReleases.Cast<bool>().Any(r => r);

        private IReadOnlyList<IPoint3D> Corners => ReferencedNodes.Cast<IPoint3D>().ToList();

        private Vector3D AreaVector()
        {
            var pts = Corners;
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                IPoint3D a = pts[i], b = pts[(i + 1) % pts.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new Vector3D(x / 2, y / 2, z / 2);
        }

        /// <summary>
        /// The plate's area.
        /// </summary>
        public double Area => AreaVector().Length;

        /// <summary>
        /// The average of the corners.
        /// </summary>
        public IPoint3D Centroid
        {
            get
            {
                var pts = Corners;
                return pts.Count == 0 ? new Point3D() : new Point3D(pts.Average(p => p.X), pts.Average(p => p.Y), pts.Average(p => p.Z));
            }
        }

        public IVector3D Normal
        {
            get
            {
                Vector3D n = AreaVector();
                n.Normalize();
                return n;
            }
        }

        public IVector3D LocalZ => Normal;

        public IVector3D LocalX => new Vector3D(mNodes[1], mNodes[0], true);

        public IVector3D LocalY
        {
            get
            {
                Vector3D y = new Vector3D(Normal).Cross(LocalX);
                y.Normalize();
                return y;
            }
        }

        /// <summary>
        /// The plane of the plate: origin at the first node, local x toward the second.
        /// </summary>
        public Plane3D Plane => new Plane3D(new Vector3D(Normal), new Vector3D(LocalY), new Point3D(mNodes[0].X, mNodes[0].Y, mNodes[0].Z));

        /// <summary>
        /// The point of the plate's plane nearest to the given point.
        /// </summary>
        public Point3D NearestPoint(IPoint3D point) => Plane.ClosestPoint(point);

        /// <summary>
        /// True when the point lies in the plate's plane (within the nodal tolerance) and inside
        /// the polygon of its corners. A point on the outline (within the tolerance) counts only
        /// when includeEdges is true. The plate does not know its project, so the tolerance is the
        /// default nodal tolerance of a project.
        /// </summary>
        public bool IsPointContained(IPoint3D point, bool includeEdges = true)
        {
            var polygon = NodeCount < 3 ? null : Polygon3D.TryConstructPolygon3D(Corners);
            if (polygon == null || Math.Abs(Plane.DistanceTo(point)) > mContainmentTolerance)
                return false;
            bool onOutline = IsOnOutline(NearestPoint(point));
            if (onOutline)
                return includeEdges;
            return polygon.IsPointContained(point);
        }

        private bool IsOnOutline(IPoint3D point)
        {
            var pts = Corners;
            for (int i = 0; i < pts.Count; i++)
            {
                IPoint3D a = pts[i], b = pts[(i + 1) % pts.Count];
                double dx = b.X - a.X, dy = b.Y - a.Y, dz = b.Z - a.Z;
                double lengthSquared = dx * dx + dy * dy + dz * dz;
                double t = lengthSquared == 0 ? 0 : ((point.X - a.X) * dx + (point.Y - a.Y) * dy + (point.Z - a.Z) * dz) / lengthSquared;
                t = Math.Max(0, Math.Min(1, t));
                var nearest = new Point3D(a.X + t * dx, a.Y + t * dy, a.Z + t * dz);
                if (nearest.DistanceTo(point) <= mContainmentTolerance)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Area × thickness × the material's unit weight (zero when weightless).
        /// </summary>
        public double Weight => Weightless || Material == null ? 0 : Area * Thickness * Material.Gamma;

        /// <summary>
        /// Reverses the node order (and so the normal); the corner releases follow their nodes.
        /// </summary>
        public void ReverseLocalAxes()
        {
            int n = NodeCount;
            Array.Reverse(mNodes, 0, n);
            var r = (bool[,])mReleases.Clone();
            for (int i = 0; i < n; i++)
                for (int d = 0; d < 6; d++)
                    mReleases[i, d] = r[n - 1 - i, d];
        }

        public bool UsesNode(Node node) => mNodes.Contains(node);

        /// <summary>
        /// Puts the replacement node wherever the plate uses the old one (when nodes are merged).
        /// </summary>
        public void ReplaceNode(Node from, Node to)
        {
            for (int i = 0; i < mNodes.Length; i++)
            {
                if (mNodes[i] == from)
                    mNodes[i] = to;
            }
        }
    }
}
