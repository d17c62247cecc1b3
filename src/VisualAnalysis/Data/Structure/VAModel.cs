using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// The structural model of a project: its nodes, members, plates, springs, cables, area
    /// vertices, areas and their sides, foundations and the member sections in use, with the
    /// templates for the next new objects. Objects refer to one another by reference; the file
    /// stores those references as indexes within the model's lists.
    /// </summary>
    public class VAModel
    {
        private const int mVersion = 1;

        /// <summary>The database shape new members get.</summary>
        public static StringPreference DefaultMemberDBShapeName { get; } = new StringPreference("Default Member Shape", "W12X26");

        /// <summary>The material new members get (its path in the material library).</summary>
        public static StringPreference DefaultMemberMaterial { get; } = new StringPreference("Default Member Material", "A992");

        /// <summary>The thickness new plates get, in inches.</summary>
        public static DoublePreference DefaultPlateThickness { get; } = new DoublePreference("Default Plate Thickness", 6.0);

        /// <summary>The material new plates get (its path in the material library).</summary>
        public static StringPreference DefaultPlateMaterial { get; } = new StringPreference("Default Plate Material", "A992");

        private readonly List<Node> mNodes = new List<Node>();
        private readonly List<Member> mMembers = new List<Member>();
        private readonly List<Plate> mPlates = new List<Plate>();
        private readonly List<Spring> mSprings = new List<Spring>();
        private readonly List<Cable> mCables = new List<Cable>();
        private readonly List<Vertex> mVertices = new List<Vertex>();
        private readonly List<Area> mAreas = new List<Area>();
        private readonly List<AreaSide> mAreaSides = new List<AreaSide>();
        private readonly List<Foundation> mFoundations = new List<Foundation>();
        private readonly List<MemberSection> mSections = new List<MemberSection>();

        public VAModel(VACriteria criteria)
        {
            Criteria = criteria;
            AutoGenerateAreaSides = true;
        }

        /// <summary>
        /// Reads a model written by <see cref="Write"/>.
        /// </summary>
        public VAModel(BinaryReader stream, VACriteria criteria)
            : this(criteria)
        {
            Read(stream);
        }

        /// <summary>
        /// Empties the model (its templates stay).
        /// </summary>
        public void Clear()
        {
            mNodes.Clear();
            mMembers.Clear();
            mPlates.Clear();
            mSprings.Clear();
            mCables.Clear();
            mVertices.Clear();
            mAreas.Clear();
            mAreaSides.Clear();
            mFoundations.Clear();
            mSections.Clear();
        }

        /// <summary>
        /// The project settings the model follows (vertical axis, nodal tolerance).
        /// </summary>
        public VACriteria Criteria { get; set; }

        public Cartesian VerticalAxis => Criteria?.VerticalDirection ?? Cartesian.Y;

        /// <summary>
        /// Nodes closer than this are the same node.
        /// </summary>
        public double NodalTolerance => Criteria?.NodalTolerance ?? 0.01;

        /// <summary>
        /// Whether area sides are made for every area boundary edge automatically.
        /// </summary>
        public bool AutoGenerateAreaSides { get; set; }

        public Member NextMemberTemplate { get; set; }

        public Plate NextPlateTemplate { get; set; }

        private Spring mNextSpringTemplate;

        /// <summary>
        /// A fresh spring on each read, so that no two new springs share one: a copy of the stored
        /// template when there is one, else a translational spring of 100 kip/in along the vertical
        /// axis. Setting it stores the template.
        /// </summary>
        public Spring NextSpringTemplate
        {
            get => mNextSpringTemplate != null ? new Spring(mNextSpringTemplate)
                : new Spring(string.Empty, null, Vector3D.GlobalVector(VerticalAxis), 100.0, DOFType.Translational, false, OneWayAction.Normal);
            set => mNextSpringTemplate = value;
        }

        #region Collections

        public IReadOnlyList<Node> Nodes => mNodes;

        public IReadOnlyList<Member> Members => mMembers;

        public IReadOnlyList<Plate> Plates => mPlates;

        public IReadOnlyList<Spring> Springs => mSprings;

        public IReadOnlyList<Cable> Cables => mCables;

        public IReadOnlyList<Vertex> Vertices => mVertices;

        public IReadOnlyList<Area> Areas => mAreas;

        public IReadOnlyList<AreaSide> AreaSides => mAreaSides;

        public IReadOnlyList<Foundation> Foundations => mFoundations;

        /// <summary>
        /// The sections used by members (each once).
        /// </summary>
        public IReadOnlyList<MemberSection> MemberSections => mSections;

        /// <summary>
        /// The plates of the areas' automatic mesh (none until the areas are meshed); the project
        /// sets them together with its mesh.
        /// </summary>
        public IReadOnlyList<Plate> MeshedPlates { get; internal set; } = new List<Plate>();

        public IEnumerable<Plate> AllPlates => mPlates;

        public IEnumerable<Node> AllNodes => mNodes;

        /// <summary>
        /// Every object that can be selected, in a fixed order.
        /// </summary>
        public IEnumerable<BaseData> AllSelectableObjects
            => mNodes.Cast<BaseData>().Concat(mMembers).Concat(mPlates).Concat(mSprings).Concat(mCables).Concat(mVertices)
                     .Concat(mAreas).Concat(mAreas.SelectMany(a => a.SubRegions)).Concat(mAreaSides).Concat(mFoundations);

        #endregion

        #region Adding and removing

        // Each typed Add gives the object a unique ID and, when its name is empty, the next free
        // name of its kind.

        public void Add(Node node) => AddTo(mNodes, node);

        public void Add(Vertex vertex) => AddTo(mVertices, vertex);

        public void Add(Member member)
        {
            member.VerticalAxis = VerticalAxis;
            if (member.Section != null)
                member.Section = UseSection(member.Section);
            AddTo(mMembers, member);
        }

        public void Add(Plate plate) => AddTo(mPlates, plate);

        public void Add(Spring spring) => AddTo(mSprings, spring);

        public void Add(Cable cable) => AddTo(mCables, cable);

        public void Add(Area area) => AddTo(mAreas, area);

        public void Add(AreaSide side)
        {
            side.Model = this;
            AddTo(mAreaSides, side);
        }

        public void Add(Foundation foundation) => AddTo(mFoundations, foundation);

        /// <summary>
        /// Adds any model object to its list: it gets a unique ID and, when its name is empty, the
        /// next free name of its kind. An area embed goes into its parent area.
        /// </summary>
        public void Add(StructureObject item)
        {
            switch (item)
            {
                case Node n: Add(n); break;
                case Member m: Add(m); break;
                case Plate p: Add(p); break;
                case Spring sp: Add(sp); break;
                case Cable c: Add(c); break;
                case Vertex v: Add(v); break;
                case Area a: Add(a); break;
                case AreaSide side: Add(side); break;
                case Foundation f: Add(f); break;
                case AreaEmbed e:
                    NameIfEmpty<AreaEmbed>(e);
                    if (e.ID == 0)
                        e.ID = mAreas.SelectMany(x => x.Embeds).Select(x => x.ID).DefaultIfEmpty(0).Max() + 1;
                    e.Parent?.AddEmbed(e);
                    break;
                default:
                    throw new ArgumentException("Not a model object: " + item?.GetType().Name);
            }
        }

        /// <summary>
        /// Takes the object out of its list only (dependents are the caller's); true when it was in.
        /// </summary>
        public bool Remove(StructureObject item) => Remove((BaseData)item);

        private void NameIfEmpty<T>(StructureObject o)
        {
            if (string.IsNullOrEmpty(o.Name))
                o.Name = NextName<T>();
        }

        /// <summary>
        /// Makes every area, embedded region, foundation, area side and span setting that uses
        /// the vertex from use the vertex to instead (when vertices are merged).
        /// </summary>
        public void ReplaceVertex(Vertex from, Vertex to)
        {
            foreach (var a in mAreas)
            {
                a.ReplaceVertex(from, to);
                if (a.StartSpanVertex == from)
                    a.StartSpanVertex = to;
                if (a.EndSpanVertex == from)
                    a.EndSpanVertex = to;
                foreach (var e in a.Embeds)
                    e.ReplaceVertex(from, to);
            }
            foreach (var f in mFoundations)
                f.ReplaceVertex(from, to);
            foreach (var s in mAreaSides)
            {
                if (s.V1 == from)
                    s.V1 = to;
                if (s.V2 == from)
                    s.V2 = to;
            }
        }

        /// <summary>
        /// Keeps the area sides in step with the area and embed boundaries: adds a side for every
        /// boundary edge lacking one (when AutoGenerateAreaSides is set) and removes sides that
        /// lie on no boundary; records both in the change.
        /// </summary>
        public void UpdateAreaSides(Change change)
        {
            var boundaries = mAreas.Cast<IVertexBoundary>().Concat(mAreas.SelectMany(a => a.Embeds)).ToList();
            foreach (var side in mAreaSides.Where(s => !boundaries.Any(b => s.IsOn(b))).ToList())
            {
                mAreaSides.Remove(side);
                change?.Remove(side);
            }
            if (AutoGenerateAreaSides)
            {
                foreach (var side in GenerateMissingAreaSides())
                    change?.Add(side);
            }
        }

        private void AddTo<T>(List<T> list, T item) where T : BaseData
        {
            if (string.IsNullOrEmpty(item.Name))
                item.Name = NextName<T>();
            if (item.ID == 0)
                item.ID = list.Count == 0 ? 1 : list.Max(i => i.ID) + 1;
            list.Add(item);
        }

        /// <summary>
        /// Removes any model object; true when it was in the model.
        /// </summary>
        public bool Remove(BaseData item)
        {
            switch (item)
            {
                case Node n: return mNodes.Remove(n);
                case Member m: bool r = mMembers.Remove(m); PruneSections(); return r;
                case Plate p: return mPlates.Remove(p);
                case Spring s: return mSprings.Remove(s);
                case Cable c: return mCables.Remove(c);
                case Vertex v: return mVertices.Remove(v);
                case Area a: return mAreas.Remove(a);
                case AreaSide side: return mAreaSides.Remove(side);
                case Foundation f: return mFoundations.Remove(f);
                case AreaEmbed e: return e.Parent != null && e.Parent.RemoveEmbed(e);
            }
            return false;
        }

        /// <summary>
        /// The model's own section equal to the one given, added when new.
        /// </summary>
        public MemberSection UseSection(MemberSection section)
        {
            var existing = mSections.FirstOrDefault(s => s == section || s.IsSameSection(section));
            if (existing != null)
                return existing;
            mSections.Add(section);
            return section;
        }

        /// <summary>
        /// Drops the sections no member uses.
        /// </summary>
        public void PruneSections()
        {
            mSections.RemoveAll(s => !mMembers.Any(m => m.Section == s));
        }

        /// <summary>
        /// Points every member at the current vertical axis (after the criteria change).
        /// </summary>
        public void UpdateVerticalAxis()
        {
            foreach (var m in mMembers)
                m.VerticalAxis = VerticalAxis;
        }

        /// <summary>
        /// Adds an area side for each boundary edge that has none, of the given areas and embedded
        /// regions, or of all when none are given. Returns the sides added.
        /// </summary>
        public List<AreaSide> GenerateMissingAreaSides(IEnumerable<IVertexBoundary> boundaries = null)
        {
            var added = new List<AreaSide>();
            boundaries = boundaries ?? mAreas.Cast<IVertexBoundary>().Concat(mAreas.SelectMany(a => a.Embeds));
            foreach (var b in boundaries)
            {
                var verts = b.ToList();
                for (int i = 0; i < verts.Count; i++)
                {
                    Vertex v1 = verts[i], v2 = verts[(i + 1) % verts.Count];
                    if (v1 == v2 || mAreaSides.Any(s => s.Joins(v1, v2)))
                        continue;
                    var side = new AreaSide(NextName<AreaSide>(), v1, v2, this);
                    Add(side);
                    added.Add(side);
                }
            }
            return added;
        }

        #endregion

        #region Names

        /// <summary>
        /// The name prefix of each kind of object: N for nodes, M members, P plates, S springs,
        /// C cables, V vertices, A areas, AS area sides, F foundations, E embedded regions.
        /// </summary>
        public string CurrentPrefix<T>()
        {
            Type t = typeof(T);
            if (t == typeof(Node)) return "N";
            if (t == typeof(Member)) return "M";
            if (t == typeof(Plate)) return "P";
            if (t == typeof(Spring)) return "S";
            if (t == typeof(Cable)) return "C";
            if (t == typeof(Vertex)) return "V";
            if (t == typeof(Area)) return "A";
            if (t == typeof(AreaSide)) return "AS";
            if (t == typeof(Foundation)) return "F";
            if (t == typeof(AreaEmbed)) return "E";
            return t.Name.Substring(0, 1);
        }

        private IEnumerable<string> NamesOf(Type t)
        {
            if (t == typeof(Node)) return mNodes.Select(o => o.Name);
            if (t == typeof(Member)) return mMembers.Select(o => o.Name);
            if (t == typeof(Plate)) return mPlates.Select(o => o.Name);
            if (t == typeof(Spring)) return mSprings.Select(o => o.Name);
            if (t == typeof(Cable)) return mCables.Select(o => o.Name);
            if (t == typeof(Vertex)) return mVertices.Select(o => o.Name);
            if (t == typeof(Area)) return mAreas.Select(o => o.Name);
            if (t == typeof(AreaSide)) return mAreaSides.Select(o => o.Name);
            if (t == typeof(Foundation)) return mFoundations.Select(o => o.Name);
            if (t == typeof(AreaEmbed)) return mAreas.SelectMany(a => a.Embeds).Select(o => o.Name);
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// The prefix followed by one more than the largest number already used after it, e.g.
        /// "N12" when N1 … N11 exist.
        /// </summary>
        public string NextName<T>()
        {
            string prefix = CurrentPrefix<T>();
            int max = 0;
            foreach (string name in NamesOf(typeof(T)))
            {
                if (name != null && name.StartsWith(prefix, StringComparison.Ordinal) && int.TryParse(name.Substring(prefix.Length), out int n))
                    max = Math.Max(max, n);
            }
            return prefix + (max + 1);
        }

        /// <summary>
        /// The kinds of object the model holds and so can rename, by their plural names ("Nodes",
        /// "Members", "Plates", "Springs", "Cables", "Vertices", "Areas"); empty for an empty model.
        /// </summary>
        public IEnumerable<string> RenameOptions()
        {
            if (mNodes.Count > 0)
                yield return "Nodes";
            if (mMembers.Count > 0)
                yield return "Members";
            if (mPlates.Count > 0)
                yield return "Plates";
            if (mSprings.Count > 0)
                yield return "Springs";
            if (mCables.Count > 0)
                yield return "Cables";
            if (mVertices.Count > 0)
                yield return "Vertices";
            if (mAreas.Count > 0)
                yield return "Areas";
        }

        #endregion

        #region Extent

        private IEnumerable<IPoint3D> AllPoints(bool selectedOnly)
        {
            IEnumerable<IPoint3D> pts = mNodes.Where(n => !selectedOnly || n.IsSelected).Cast<IPoint3D>()
                .Concat(mVertices.Where(v => !selectedOnly || v.IsSelected));
            if (selectedOnly)
            {
                pts = pts.Concat(mMembers.Where(m => m.IsSelected).SelectMany(m => new IPoint3D[] { m.Node1, m.Node2 }))
                         .Concat(mPlates.Where(p => p.IsSelected).SelectMany(p => p.ReferencedNodes))
                         .Concat(mCables.Where(c => c.IsSelected).SelectMany(c => new IPoint3D[] { c.Node1, c.Node2 }))
                         .Concat(mSprings.Where(s => s.IsSelected).Select(s => s.Node))
                         .Concat(mAreas.Where(a => a.IsSelected).SelectMany(a => a.Vertices))
                         .Concat(mFoundations.Where(f => f.IsSelected).SelectMany(f => f.Vertices));
            }
            return pts;
        }

        /// <summary>
        /// The box around the selected objects (or all when selectedOnly is false, or when
        /// nothing is selected); null for an empty model.
        /// </summary>
        public Box3D BoundingBox(bool selectedOnly = true)
        {
            var pts = AllPoints(selectedOnly).ToList();
            if (pts.Count == 0 && selectedOnly)
                pts = AllPoints(false).ToList();
            if (pts.Count == 0)
                return null;
            return new Box3D(new Point3D(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z)),
                             new Point3D(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z)));
        }

        public Point3D MinimumCoordinates
        {
            get
            {
                var b = BoundingBox(false);
                return b == null ? new Point3D() : new Point3D(b.MinimumPoint.X, b.MinimumPoint.Y, b.MinimumPoint.Z);
            }
        }

        public Point3D MaximumCoordinates
        {
            get
            {
                var b = BoundingBox(false);
                return b == null ? new Point3D() : new Point3D(b.MaximumPoint.X, b.MaximumPoint.Y, b.MaximumPoint.Z);
            }
        }

        /// <summary>
        /// The extent along each axis (maximum less minimum coordinates).
        /// </summary>
        public Point3D Size => MaximumCoordinates.WithSubtract(MinimumCoordinates);

        /// <summary>
        /// The center of the model's box.
        /// </summary>
        public Point3D GeometricCentroid => MinimumCoordinates.WithAdd(MaximumCoordinates).WithMultiply(0.5);

        #endregion

        #region Transformations

        /// <summary>
        /// Rotates the nodes and vertices (all, or only those of the selected objects) by the
        /// angle in radians about the axis through the point; with rotateBeta, members whose axis
        /// is parallel to the rotation axis turn their Beta angle too. Every moved object is
        /// listed in the change as modified.
        /// </summary>
        public void RotateModel(Point3D center, Vector3D axis, double angle, bool rotateBeta, CancelTaskProgress progress, Change change)
        {
            var u = new Vector3D(axis);
            if (u.Normalize() != null)
                return;
            var points = new HashSet<IMutablePoint3D>();
            bool anySelected = AllSelectableObjects.Any(o => o.IsSelected);
            foreach (var p in AllPoints(anySelected))
            {
                if (p is IMutablePoint3D m)
                    points.Add(m);
            }
            double c = Math.Cos(angle), s = Math.Sin(angle);
            foreach (var p in points)
            {
                // Rodrigues' rotation of p − center about u.
                double x = p.X - center.X, y = p.Y - center.Y, z = p.Z - center.Z;
                double d = u.X * x + u.Y * y + u.Z * z;
                double cx = u.Y * z - u.Z * y, cy = u.Z * x - u.X * z, cz = u.X * y - u.Y * x;
                p.X = center.X + x * c + cx * s + u.X * d * (1 - c);
                p.Y = center.Y + y * c + cy * s + u.Y * d * (1 - c);
                p.Z = center.Z + z * c + cz * s + u.Z * d * (1 - c);
                change?.Modify(p as BaseData);
            }
            if (rotateBeta)
            {
                foreach (var m in mMembers.Where(m => points.Contains(m.Node1) && points.Contains(m.Node2)))
                {
                    var x = m.LocalX;
                    if (Math.Abs(Math.Abs(x.Dot(u)) - 1) < 1e-9)
                    {
                        m.Beta += angle * Math.Sign(x.Dot(u));
                        change?.Modify(m);
                    }
                }
            }
        }

        #endregion

        #region File

        /// <summary>
        /// Writes the model: the vertices, nodes and sections first, then the objects that refer
        /// to them by index.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(AutoGenerateAreaSides);
            WriteList(stream, mVertices, v => v.Write(stream));
            WriteList(stream, mNodes, n => n.Write(stream));
            WriteList(stream, mSections, s => s.Write(stream));
            WriteList(stream, mMembers, m => m.Write(stream, this));
            WriteList(stream, mPlates, p => p.Write(stream, this));
            WriteList(stream, mSprings, s => s.Write(stream, this));
            WriteList(stream, mCables, c => c.Write(stream, this));
            WriteList(stream, mAreas, a => a.Write(stream, this));
            WriteList(stream, mAreaSides, s => s.Write(stream, this));
            WriteList(stream, mFoundations, f => f.Write(stream, this));
            stream.Write(NextMemberTemplate != null);
            NextMemberTemplate?.Write(stream, this);
            stream.Write(NextPlateTemplate != null);
            NextPlateTemplate?.Write(stream, this);
            stream.Write(mNextSpringTemplate != null);
            mNextSpringTemplate?.Write(stream, this);
            stream.Write(mVersion);
        }

        /// <summary>
        /// Replaces the model's contents with those <see cref="Write"/> wrote.
        /// </summary>
        public void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "VAModel", mVersion);
            AutoGenerateAreaSides = stream.ReadBoolean();
            ReadList(stream, mVertices, () => new Vertex(stream));
            ReadList(stream, mNodes, () => new Node(stream));
            ReadList(stream, mSections, () => new MemberSection(stream));
            ReadList(stream, mMembers, () => new Member(stream, this));
            ReadList(stream, mPlates, () => new Plate(stream, this));
            ReadList(stream, mSprings, () => new Spring(stream, this));
            ReadList(stream, mCables, () => new Cable(stream, this));
            ReadList(stream, mAreas, () => new Area(stream, this));
            ReadList(stream, mAreaSides, () => new AreaSide(stream, this));
            ReadList(stream, mFoundations, () => new Foundation(stream, this));
            NextMemberTemplate = stream.ReadBoolean() ? new Member(stream, this) : null;
            NextPlateTemplate = stream.ReadBoolean() ? new Plate(stream, this) : null;
            NextSpringTemplate = stream.ReadBoolean() ? new Spring(stream, this) : null;
            ReadFile.DoubleCheckVersion(stream, version);
        }

        private static void WriteList<T>(BinaryWriter stream, List<T> list, Action<T> write)
        {
            stream.Write(list.Count);
            foreach (var item in list)
                write(item);
        }

        private static void ReadList<T>(BinaryReader stream, List<T> list, Func<T> read)
        {
            list.Clear();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
                list.Add(read());
        }

        /// <summary>
        /// The index of the vertex in the model (−1 when not in it).
        /// </summary>
        public int IndexOf(Vertex v) => v == null ? -1 : mVertices.IndexOf(v);

        /// <summary>
        /// Writes a node reference as its index (−1 for none); a node outside the model is written
        /// whole after the marker −2.
        /// </summary>
        public void WriteNode(BinaryWriter stream, Node node)
        {
            int i = node == null ? -1 : mNodes.IndexOf(node);
            if (node != null && i < 0)
            {
                stream.Write(-2);
                node.Write(stream);
                return;
            }
            stream.Write(i);
        }

        public Node ReadNode(BinaryReader stream)
        {
            int i = stream.ReadInt32();
            if (i == -2)
                return new Node(stream);
            return i < 0 ? null : mNodes[i];
        }

        public void WriteVertex(BinaryWriter stream, Vertex v)
        {
            int i = IndexOf(v);
            if (v != null && i < 0)
            {
                stream.Write(-2);
                v.Write(stream);
                return;
            }
            stream.Write(i);
        }

        public Vertex ReadVertex(BinaryReader stream)
        {
            int i = stream.ReadInt32();
            if (i == -2)
                return new Vertex(stream);
            return i < 0 ? null : mVertices[i];
        }

        public void WriteVertexList(BinaryWriter stream, IReadOnlyList<Vertex> vertices)
        {
            stream.Write(vertices.Count);
            foreach (var v in vertices)
                WriteVertex(stream, v);
        }

        public List<Vertex> ReadVertexList(BinaryReader stream)
        {
            int count = stream.ReadInt32();
            var list = new List<Vertex>(count);
            for (int i = 0; i < count; i++)
                list.Add(ReadVertex(stream));
            return list;
        }

        public void WriteSection(BinaryWriter stream, MemberSection section)
        {
            int i = section == null ? -1 : mSections.IndexOf(section);
            if (section != null && i < 0)
            {
                stream.Write(-2);
                section.Write(stream);
                return;
            }
            stream.Write(i);
        }

        public MemberSection ReadSection(BinaryReader stream)
        {
            int i = stream.ReadInt32();
            if (i == -2)
                return new MemberSection(stream);
            return i < 0 ? null : mSections[i];
        }

        /// <summary>
        /// Writes a material as its short name; reading finds it in the material library.
        /// </summary>
        public void WriteMaterial(BinaryWriter stream, Material material)
        {
            stream.Write(material != null);
            if (material != null)
                stream.Write(material.ShortName ?? string.Empty);
        }

        public Material ReadMaterial(BinaryReader stream)
        {
            if (!stream.ReadBoolean())
                return null;
            string name = stream.ReadString();
            if (Steel.Default.ShortName == name)
                return Steel.Default;
            return MaterialDatabase.DB.Materials.FirstOrDefault(m => m.ShortName == name) ?? new Material(name);
        }

        #endregion
    }
}
