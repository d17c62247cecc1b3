using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Area and vertex commands. An area is a flat loop of vertices; an outline drawn inside an
    /// area becomes a region embedded in it (a load corridor, which may be made a hole or a mesh
    /// region). Area sides follow the boundaries: sides on no boundary go, and missing sides are
    /// added while the model generates them automatically.
    /// </summary>
    public partial class VAProject
    {
        #region Geometry helpers

        private Vertex FindVertex(IPoint3D point) => mModel.Vertices.FirstOrDefault(v => v.IsClose(point, mCriteria.NodalTolerance));

        /// <summary>
        /// The distinct points in order of their angle about their centre, in the plane of the
        /// first three that are not in a line (unchanged when there is no such plane).
        /// </summary>
        private List<IPoint3D> OrderAroundCentre(IEnumerable<IPoint3D> points)
        {
            var list = points.DistinctByLocation(mCriteria.NodalTolerance).ToList();
            var plane = list.Skip(1).SelectMany((b, i) => list.Skip(i + 2).Select(c => Plane3D.TryConstructPlane3D(list[0], b, c))).FirstOrDefault(p => p != null);
            if (plane == null)
                return list;
            var local = list.Select(p => plane.GlobalToLocal(p)).ToList();
            double cx = local.Average(p => p.X), cy = local.Average(p => p.Y);
            return list.Select((p, i) => (p, a: Math.Atan2(local[i].Y - cy, local[i].X - cx))).OrderBy(t => t.a).Select(t => t.p).ToList();
        }

        private IEnumerable<Panel> AllBoundaries() => mModel.Areas.Cast<Panel>().Concat(mModel.Areas.SelectMany(a => a.Embeds));

        /// <summary>
        /// True when every point lies on the panel's plane.
        /// </summary>
        private bool IsOnPlaneOf(Panel panel, IEnumerable<IPoint3D> points)
        {
            var plane = panel.Plane;
            return plane != null && points.All(p => Math.Abs(plane.DistanceTo(p)) <= mCriteria.NodalTolerance);
        }

        /// <summary>
        /// Adds an area (or a region in the area it lies inside) with the points as corners.
        /// Returns why it cannot, or null.
        /// </summary>
        private string AddBoundary(IEnumerable<IPoint3D> points, Change change)
        {
            var polygon = Polygon3D.TryConstructPolygon3D(points);
            if (polygon == null || !polygon.IsWellDefined)
                return "The points do not outline a flat area.";
            var corners = polygon.CornerPoints;
            var same = AllBoundaries().FirstOrDefault(b => Polygon3D.TryConstructPolygon3D(b.Vertices)?.LocationEqual(polygon) == true);
            if (same != null)
                return $"{same.Name} already has this outline.";
            var inside = corners.Concat(corners.Select((c, i) => (IPoint3D)new Point3D((c.X + corners[(i + 1) % corners.Count].X) / 2,
                (c.Y + corners[(i + 1) % corners.Count].Y) / 2, (c.Z + corners[(i + 1) % corners.Count].Z) / 2))).ToList();
            var host = mModel.Areas.FirstOrDefault(a => IsOnPlaneOf(a, corners) && Polygon3D.TryConstructPolygon3D(a.Vertices) is Polygon3D p && inside.All(p.IsPointContained));
            var overlap = mModel.Areas.FirstOrDefault(a => a != host && IsOnPlaneOf(a, corners) && Polygon3D.TryConstructPolygon3D(a.Vertices)?.Overlaps(polygon) == true);
            if (overlap != null)
                return $"The outline overlaps area {overlap.Name}.";

            var vertices = corners.Select(c => VertexAt(c, change)).ToList();
            if (host != null)
            {
                var embed = new AreaEmbed(mModel.NextName<AreaEmbed>(), host, vertices, AreaEmbedType.Load, host.Mesh);
                mModel.Add((StructureObject)embed);
                change.Add((BaseData)embed);
                change.Modify((BaseData)host);
            }
            else
            {
                var area = new Area(mModel.NextName<Area>(), vertices);
                mModel.Add(area);
                change.Add((BaseData)area);
            }
            return null;
        }

        /// <summary>
        /// Removes the area sides on no boundary (with their loads) and, while sides are generated
        /// automatically, adds the missing ones.
        /// </summary>
        private void RefreshAreaSides(Change change)
        {
            foreach (var side in mModel.AreaSides.Where(s => !s.Areas.Any() && !s.Embeds.Any()).ToList())
                RemoveObject(side, change);
            if (mModel.AutoGenerateAreaSides)
                change.Add(mModel.GenerateMissingAreaSides());
        }

        #endregion

        #region Vertices

        public Change AddVertex(string name, double x, double y, double z)
        {
            var point = new Point3D(x, y, z);
            var existing = FindVertex(point);
            if (existing != null)
                return Refuse($"Vertex {existing.Name} is already at {point.Print()}.");
            if (!string.IsNullOrEmpty(name) && mModel.Vertices.Any(v => v.Name == name))
                return Refuse($"A vertex named {name} already exists.");
            var vertex = new Vertex(string.IsNullOrEmpty(name) ? mModel.NextName<Vertex>() : name, x, y, z);
            mModel.Add(vertex);
            var change = new Change(ChangeType.Data);
            change.Add(vertex);
            return Done(change);
        }

        public Change ModifyVertex(Vertex original, Vertex template) => ModifyVertices(ModificationSet.Create(original, template));

        /// <summary>
        /// Gives each vertex its template's name and place. Refused as a whole when a vertex would
        /// be on another one, take its name, or bend a boundary out of its plane.
        /// </summary>
        public Change ModifyVertices(ModificationSet<Vertex> verts)
        {
            if (verts == null || verts.Count == 0)
                return Refuse("No vertices were given.");
            var originals = new HashSet<Vertex>(verts.Select(p => p.Original));
            foreach (var pair in verts)
            {
                if (!mModel.Vertices.Contains(pair.Original) || pair.Template == null)
                    return Refuse($"Vertex {pair.Original?.Name} is not in the model.");
                var clash = mModel.Vertices.FirstOrDefault(v => !originals.Contains(v) && v.IsClose(pair.Template, mCriteria.NodalTolerance));
                if (clash != null)
                    return Refuse($"Vertex {pair.Original.Name} would be on vertex {clash.Name}.");
                if (pair.Template.Name != pair.Original.Name && mModel.Vertices.Any(v => v != pair.Original && v.Name == pair.Template.Name))
                    return Refuse($"A vertex named {pair.Template.Name} already exists.");
            }
            var before = verts.Select(p => (p.Original, Copy: new Vertex(p.Original))).ToList();
            foreach (var pair in verts)
                pair.Original.CopyFrom(pair.Template);
            var users = AllBoundaries().Concat(mModel.Foundations).Where(b => b.Vertices.Any(originals.Contains)).ToList();
            var bent = users.FirstOrDefault(b => !b.IsPlanar(mCriteria.NodalTolerance));
            if (bent != null)
            {
                before.ForEach(b => b.Original.CopyFrom(b.Copy));
                return Refuse($"{bent.Name} would no longer be flat.");
            }
            var change = new Change(ChangeType.Data);
            change.Modify(originals);
            change.Modify(users);
            change.Modify(mModel.AreaSides.Where(s => originals.Contains(s.V1) || originals.Contains(s.V2)));
            return Done(change);
        }

        /// <summary>
        /// Splits each selected area side at its middle: a new vertex joins the boundaries the
        /// side is on, and a new side (with the same support) takes the second half.
        /// </summary>
        public Change InsertVertex()
        {
            var sides = mModel.AreaSides.Where(s => s.IsSelected).ToList();
            if (sides.Count == 0)
                return Refuse("Select the area sides to insert a vertex in.");
            var change = new Change(ChangeType.Data);
            foreach (var side in sides)
            {
                var vertex = VertexAt(side.MidPoint(), change);
                foreach (var boundary in AllBoundaries().Where(b => side.IsOn(b)).ToList())
                {
                    var list = boundary.Vertices.ToList();
                    int i = Enumerable.Range(0, list.Count).First(k => side.Joins(list[k], list[(k + 1) % list.Count]));
                    list.Insert(i + 1, vertex);
                    boundary.SetBoundary(list);
                    change.Modify((BaseData)boundary);
                }
                var second = new AreaSide(side) { Name = mModel.NextName<AreaSide>(), ID = 0, V1 = vertex };
                side.V2 = vertex;
                mModel.Add(second);
                change.Modify(side);
                change.Add(second);
            }
            return Done(change);
        }

        #endregion

        #region Areas

        public Change AddArea(IEnumerable<IPoint3D> vertices, CancelTaskProgress progress)
        {
            var change = new Change(ChangeType.Data);
            string error = AddBoundary(vertices ?? Enumerable.Empty<IPoint3D>(), change);
            if (error != null)
                return Refuse(error);
            RefreshAreaSides(change);
            return Done(change);
        }

        /// <summary>
        /// Makes areas from the closed loops of members in a plane (outer loops or every panel),
        /// or one area through the selection; loops that already have an area, or would overlap
        /// one, are skipped.
        /// </summary>
        public Change GenerateAreas(GenerateArea where, CancelTaskProgress progress)
        {
            var change = new Change(ChangeType.Data);
            string error = null;
            if (where == GenerateArea.Selected)
            {
                var members = mModel.Members.Where(m => m.IsSelected).ToList();
                var loop = MemberLoops(members, true, progress).FirstOrDefault();
                var points = loop?.Cast<IPoint3D>().ToList() ?? OrderAroundCentre(SelectedNodes().Cast<IPoint3D>()
                    .Concat(mModel.Vertices.Where(v => v.IsSelected)).Concat(members.SelectMany(m => new IPoint3D[] { m.Node1, m.Node2 })));
                error = AddBoundary(points, change);
            }
            else
            {
                foreach (var loop in MemberLoops(mModel.Members, where == GenerateArea.External, progress))
                {
                    if (progress?.IsCancelRequested == true)
                        return null;
                    error = AddBoundary(loop, change) ?? error;
                }
            }
            if (change.IsEmpty)
                return Refuse(error ?? "No closed loops of members in a plane were found.");
            RefreshAreaSides(change);
            return Done(change);
        }

        /// <summary>
        /// The closed loops the members make in each plane that holds two of them meeting at a
        /// node: the outer loop of each joined group (<paramref name="outer"/>), or the loops
        /// around every panel between the members.
        /// </summary>
        private List<List<Node>> MemberLoops(IReadOnlyList<Member> members, bool outer, CancelTaskProgress progress)
        {
            double tol = mCriteria.NodalTolerance;
            var planes = new List<Plane3D>();
            foreach (var group in members.SelectMany(m => new[] { (m.Node1, m), (m.Node2, m) }).GroupBy(t => t.Item1))
            {
                var ends = group.Select(t => t.m.Node1 == group.Key ? t.m.Node2 : t.m.Node1).ToList();
                for (int i = 0; i < ends.Count; i++)
                    for (int j = i + 1; j < ends.Count; j++)
                    {
                        var plane = Plane3D.TryConstructPlane3D(group.Key, ends[i], ends[j]);
                        if (plane != null && !planes.Any(p => Math.Abs(Math.Abs(p.Normal.Dot(plane.Normal)) - 1) < 1e-6 && Math.Abs(p.DistanceTo(group.Key)) <= tol))
                            planes.Add(plane);
                    }
            }
            var loops = new List<List<Node>>();
            foreach (var plane in planes)
            {
                if (progress?.IsCancelRequested == true)
                    break;
                var inPlane = members.Where(m => Math.Abs(plane.DistanceTo(m.Node1)) <= tol && Math.Abs(plane.DistanceTo(m.Node2)) <= tol);
                loops.AddRange(PlanarFaces(plane, inPlane, outer));
            }
            return loops;
        }

        /// <summary>
        /// The faces of the flat graph of the members, traced with the face on the left: panels
        /// run anticlockwise (positive area), the outer loop of each joined group clockwise.
        /// Dangling members are left out first; loops that pass a node twice are dropped.
        /// </summary>
        private static IEnumerable<List<Node>> PlanarFaces(Plane3D plane, IEnumerable<Member> members, bool outer)
        {
            var links = new Dictionary<Node, HashSet<Node>>();
            foreach (var m in members.Where(m => m.Node1 != m.Node2))
            {
                (links.TryGetValue(m.Node1, out var a) ? a : links[m.Node1] = new HashSet<Node>()).Add(m.Node2);
                (links.TryGetValue(m.Node2, out var b) ? b : links[m.Node2] = new HashSet<Node>()).Add(m.Node1);
            }
            for (var loose = links.Keys.Where(n => links[n].Count < 2).ToList(); loose.Any(); loose = links.Keys.Where(n => links[n].Count < 2).ToList())
            {
                foreach (var n in loose)
                {
                    foreach (var other in links[n])
                        links[other].Remove(n);
                    links.Remove(n);
                }
            }
            var at = links.Keys.ToDictionary(n => n, n => plane.GlobalToLocal(n));
            var around = links.ToDictionary(l => l.Key, l => l.Value.OrderBy(o => Math.Atan2(at[o].Y - at[l.Key].Y, at[o].X - at[l.Key].X)).ToList());
            var used = new HashSet<(Node, Node)>();
            foreach (var start in around.SelectMany(l => l.Value.Select(o => (l.Key, o))))
            {
                if (used.Contains(start))
                    continue;
                var face = new List<Node>();
                for (var edge = start; used.Add(edge);)
                {
                    face.Add(edge.Item1);
                    var next = around[edge.Item2];
                    edge = (edge.Item2, next[(next.IndexOf(edge.Item1) + next.Count - 1) % next.Count]);
                }
                double area = face.Select((n, i) => at[n].X * at[face[(i + 1) % face.Count]].Y - at[face[(i + 1) % face.Count]].X * at[n].Y).Sum() / 2;
                if ((area < 0) == outer && face.Distinct().Count() == face.Count && !DoubleUtility.IsZero(area))
                    yield return outer ? Enumerable.Reverse(face).ToList() : face;
            }
        }

        /// <summary>
        /// Merges the selected areas, which must lie in one plane and join along whole sides,
        /// into the first of them (keeping its settings and loads), which takes the regions of
        /// all.
        /// </summary>
        public Change MergeAreas(CancelTaskProgress progress)
        {
            var areas = mModel.Areas.Where(a => a.IsSelected).ToList();
            if (areas.Count < 2)
                return Refuse("Select two or more areas to merge.");
            if (areas.Any(a => !IsOnPlaneOf(areas[0], a.Vertices)))
                return Refuse("The areas to merge must lie in one plane.");
            var edges = areas.SelectMany(a => a.Vertices.Select((v, i) => (v, w: a.Vertices[(i + 1) % a.Vertices.Count]))).ToList();
            var outline = edges.Where(e => edges.Count(o => (o.v == e.v && o.w == e.w) || (o.v == e.w && o.w == e.v)) == 1).ToList();
            var next = outline.SelectMany(e => new[] { (e.v, e.w), (e.w, e.v) }).GroupBy(t => t.Item1).ToDictionary(g => g.Key, g => g.Select(t => t.Item2).ToList());
            var loop = new List<Vertex>();
            if (next.Count > 0 && next.Values.All(n => n.Count == 2))
            {
                for (Vertex previous = null, current = next.Keys.First(); !loop.Contains(current);)
                {
                    loop.Add(current);
                    var to = next[current][0] == previous ? next[current][1] : next[current][0];
                    previous = current;
                    current = to;
                }
            }
            if (loop.Count < 3 || loop.Count != next.Count)
                return Refuse("The areas must join along whole sides into one outline without holes.");
            if (new Area(string.Empty, loop).NormalDirection.Dot(areas[0].NormalDirection) < 0)
                loop.Reverse();

            var change = new Change(ChangeType.Data);
            var merged = areas[0];
            merged.SetBoundary(loop);
            change.Modify((BaseData)merged);
            foreach (var other in areas.Skip(1))
            {
                foreach (var embed in other.Embeds.ToList())
                {
                    other.RemoveEmbed(embed);
                    merged.AddEmbed(embed);
                }
                RemoveObject(other, change);
            }
            RefreshAreaSides(change);
            return Done(change);
        }

        /// <summary>
        /// Gives each area its template's values; refused when a name is taken or an outline is
        /// not flat.
        /// </summary>
        public Change ModifyAreas(ModificationSet<Area> areas)
        {
            if (areas == null || areas.Count == 0)
                return Refuse("No areas were given.");
            foreach (var pair in areas)
            {
                if (!mModel.Areas.Contains(pair.Original) || pair.Template == null)
                    return Refuse($"Area {pair.Original?.Name} is not in the model.");
                if (pair.Template.Name != pair.Original.Name && mModel.Areas.Any(a => a != pair.Original && a.Name == pair.Template.Name))
                    return Refuse($"An area named {pair.Template.Name} already exists.");
                if (Polygon3D.TryConstructPolygon3D(pair.Template.Vertices)?.IsWellDefined != true)
                    return Refuse($"The outline of area {pair.Template.Name} is not flat.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in areas)
            {
                pair.Original.CopyFrom(pair.Template);
                change.Modify((BaseData)pair.Original);
            }
            RefreshAreaSides(change);
            return Done(change);
        }

        /// <summary>
        /// Gives each embedded region its template's values; refused when a name is taken.
        /// </summary>
        public Change ModifyEmbeds(ModificationSet<AreaEmbed> embeds)
        {
            if (embeds == null || embeds.Count == 0)
                return Refuse("No regions were given.");
            var all = mModel.Areas.SelectMany(a => a.Embeds).ToList();
            foreach (var pair in embeds)
            {
                if (!all.Contains(pair.Original) || pair.Template == null)
                    return Refuse($"Region {pair.Original?.Name} is not in the model.");
                if (pair.Template.Name != pair.Original.Name && all.Any(e => e != pair.Original && e.Name == pair.Template.Name))
                    return Refuse($"A region named {pair.Template.Name} already exists.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in embeds)
            {
                pair.Original.CopyFrom(pair.Template);
                change.Modify((BaseData)pair.Original);
                change.Modify((BaseData)pair.Original.Parent);
            }
            RefreshAreaSides(change);
            return Done(change);
        }

        /// <summary>
        /// Gives each area side its template's name and support; refused when a name is taken.
        /// </summary>
        public Change ModifySides(ModificationSet<AreaSide> sides)
        {
            if (sides == null || sides.Count == 0)
                return Refuse("No area sides were given.");
            foreach (var pair in sides)
            {
                if (!mModel.AreaSides.Contains(pair.Original) || pair.Template == null)
                    return Refuse($"Area side {pair.Original?.Name} is not in the model.");
                if (pair.Template.Name != pair.Original.Name && mModel.AreaSides.Any(s => s != pair.Original && s.Name == pair.Template.Name))
                    return Refuse($"An area side named {pair.Template.Name} already exists.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in sides)
            {
                pair.Original.CopyFrom(pair.Template);
                change.Modify(pair.Original);
            }
            return Done(change);
        }

        /// <summary>
        /// Switches the automatic area sides on (adding the missing ones) or off.
        /// </summary>
        public Change SetAreaSideGeneration(bool shouldAutoGenerate)
        {
            mModel.AutoGenerateAreaSides = shouldAutoGenerate;
            var change = new Change(ChangeType.Data);
            RefreshAreaSides(change);
            return Done(change);
        }

        /// <summary>
        /// Adds an area side on each edge of the selected areas and embeds that has none.
        /// </summary>
        public Change AddAreaSides()
        {
            var selected = mModel.Areas.Where(a => a.IsSelected).Cast<IVertexBoundary>()
                .Concat(mModel.Areas.SelectMany(a => a.Embeds).Where(e => e.IsSelected)).ToList();
            var change = new Change(ChangeType.Data);
            change.Add(mModel.GenerateMissingAreaSides(selected));
            if (change.IsEmpty)
                return Refuse("No selected area or embed is missing a side.");
            return Done(change);
        }

        /// <summary>
        /// Gives the area a new outline of model vertices; span vertices or sides that are no
        /// longer on it are cleared.
        /// </summary>
        public Change ModifyBoundary(Area area, IEnumerable<Vertex> newBoundary)
        {
            var list = newBoundary?.Distinct().ToList() ?? new List<Vertex>();
            if (area == null || !mModel.Areas.Contains(area))
                return Refuse("The area is not in the model.");
            if (list.Any(v => !mModel.Vertices.Contains(v)))
                return Refuse("The boundary must be made of vertices of the model.");
            if (Polygon3D.TryConstructPolygon3D(list)?.IsWellDefined != true)
                return Refuse("The vertices do not outline a flat area.");
            area.SetBoundary(list);
            if (!list.Contains(area.StartSpanVertex) || !list.Contains(area.EndSpanVertex))
                area.StartSpanVertex = area.EndSpanVertex = null;
            if (area.SpanSide >= list.Count)
                area.SpanSide = -1;
            var change = new Change(ChangeType.Data);
            change.Modify((BaseData)area);
            RefreshAreaSides(change);
            return Done(change);
        }

        #endregion
    }
}
