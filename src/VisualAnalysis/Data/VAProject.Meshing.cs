/*
 * Meshes the model's auto-meshing areas into plates, meshed nodes and soil springs, and turns a
 * generated mesh into model objects or turns an area's normal over. BuildMesh does the work and
 * returns a MeshBuild, or null when cancelled; MeshAreas stores that result as the project's Mesh,
 * MeshSprings and MeshingInfo and hooks the plates into design, while ConvertAutoMeshToPlates
 * copies the stored mesh, or a fresh build, into the model. Mesh points are matched to nearby
 * nodes through a grid so that model nodes, and nodes shared by touching areas, are reused rather
 * than duplicated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Meshing;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Meshing: the areas that auto-mesh are meshed into plates (<see cref="MeshAreas"/>, the
    /// pipeline's first stage), the mesh can be turned into model plates, and an area's normal
    /// turned over.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// The soil springs made under the mesh (with <see cref="Mesh"/>).
        /// </summary>
        private List<Spring> mMeshSprings = new List<Spring>();

        /// <summary>
        /// The soil springs under the meshed plates of areas whose mesh settings ask for them;
        /// empty while there is no mesh.
        /// </summary>
        public IReadOnlyList<Spring> MeshSprings => Mesh != null ? mMeshSprings : new List<Spring>();

        /// <summary>
        /// What meshing the areas made.
        /// </summary>
        private class MeshBuild
        {
            /// <summary>
            /// The mesh elements, in the form MeshData takes them.
            /// </summary>
            public MeshElementSet Elements = new MeshElementSet();
            /// <summary>
            /// Only the new meshed nodes; mesh points that landed on model nodes reuse those nodes
            /// and are not listed here.
            /// </summary>
            public List<Node> Nodes = new List<Node>();
            public List<Plate> Plates = new List<Plate>();
            public List<Spring> Springs = new List<Spring>();
            /// <summary>
            /// Areas that were skipped or made no plates; they end up in MeshingInfo.
            /// </summary>
            public List<string> Warnings = new List<string>();
        }

        /// <summary>
        /// Meshes every area that auto-meshes into plates and sets <see cref="Mesh"/>,
        /// <see cref="MeshSprings"/> and <see cref="MeshingInfo"/>; the meshed plates get design
        /// plates, and a design mesh made for an area takes that area's plates. Returns a
        /// MeshingDone change, or null when cancelled (the mesh is then left as it was).
        /// </summary>
        public Change MeshAreas(CancelTaskProgress progress)
        {
            var change = new Change(ChangeType.MeshingDone);
            MeshBuild build;
            try
            {
                // BuildMesh returns null only when cancelled; a thrown exception is a failure
                // instead.
                build = BuildMesh(progress);
            }
            catch (Exception e)
            {
                // On failure the old mesh and springs are dropped, so stale results are not left
                // alongside an error.
                Mesh = null;
                mMeshSprings = new List<Spring>();
                MeshingInfo = new TaskInfo(new PipelineError("The areas could not be meshed.", new[] { e.Message }));
                // A failure still returns the change, not null; null is kept for cancellation.
                return change;
            }
            if (build == null)
                return null;

            Mesh = new MeshData(build.Elements, build.Nodes, build.Plates);
            mMeshSprings = build.Springs;
            MeshingInfo = new TaskInfo(build.Warnings);

            // Design is synchronized with the meshed plates before the loop below, so
            // FindDesignPlate can find design plates for them; any it cannot find are filtered
            // out.
            mDesign.Synchronize(mModel.Members, mModel.Plates.Concat(build.Plates), change);
            // Only design meshes tied to an area take plates, namely the meshed plates made from
            // that area.
            foreach (var designMesh in mDesign.DesignMeshes.Where(m => m.AreaID.HasValue))
            {
                var plates = build.Plates.OfType<MeshedPlate>().Where(p => p.AreaID == designMesh.AreaID.Value)
                    .Select(p => mDesign.FindDesignPlate(p)).Where(dp => dp != null).ToList();
                if (plates.Count > 0)
                {
                    designMesh.Add(plates);
                    change.Modify((BaseData)designMesh);
                }
            }
            return change;
        }

        /// <summary>
        /// Makes the generated mesh (meshing the areas first when there is none) real plates,
        /// nodes and soil springs of the model, and stops the areas from auto-meshing. Null when
        /// cancelled.
        /// </summary>
        public Change ConvertAutoMeshToPlates(CancelTaskProgress progress)
        {
            var areas = mModel.Areas.Where(a => a.AutoMeshPlates).ToList();
            if (areas.Count == 0)
                return Refuse("No area is auto-meshed into plates.");

            List<Node> meshNodes;
            List<Plate> meshPlates;
            List<Spring> meshSprings;
            if (Mesh != null)
            {
                meshNodes = Mesh.DataNodes.ToList();
                meshPlates = Mesh.DataPlates.ToList();
                // The stored lists are copied so the loops below work on their own lists.
                meshSprings = mMeshSprings.ToList();
            }
            else
            {
                var build = BuildMesh(progress);
                if (build == null)
                    return null;
                // A fresh build is used directly and is not stored as the project's Mesh.
                meshNodes = build.Nodes;
                meshPlates = build.Plates;
                meshSprings = build.Springs;
            }
            if (meshPlates.Count == 0)
                return Refuse("The auto-meshed areas made no plates.");

            var change = new Change(ChangeType.Data);
            // Maps each meshed node to the model node made from it. Mesh corners that were
            // existing model nodes are not in the map, and Real returns them unchanged.
            var nodeMap = new Dictionary<Node, Node>();
            foreach (var meshed in meshNodes)
            {
                // The support is copied from the meshed node's support, which comes from a
                // supported area side.
                var node = new Node(meshed.X, meshed.Y, meshed.Z, string.Empty) { Support = new SupportCondition(meshed.Support) };
                mModel.Add(node);
                change.Add(node);
                nodeMap.Add(meshed, node);
            }
            Node Real(Node n) => nodeMap.TryGetValue(n, out Node real) ? real : n;
            foreach (var meshed in meshPlates)
            {
                // Cancellation is checked per plate, because plate creation can be long on a fine
                // mesh.
                if (progress?.IsCancelRequested == true)
                    return null;
                var plate = new Plate(string.Empty, meshed.Nodes.Select(Real), meshed.Thickness, meshed.MembraneOnly, meshed.Material, meshed.StiffnessFactor)
                {
                    Weightless = meshed.Weightless
                };
                mModel.Add(plate);
                change.Add(plate);
            }
            foreach (var meshed in meshSprings)
            {
                var spring = new Spring(string.Empty, Real(meshed.Node), meshed.Direction, meshed.Stiffness, meshed.SpringType, meshed.InfinitelyStiff, meshed.Action);
                mModel.Add(spring);
                change.Add(spring);
            }
            foreach (var area in areas)
            {
                // Auto-meshing is turned off so the areas do not mesh again on top of the plates
                // they now have.
                area.AutoMeshPlates = false;
                change.Modify(area);
            }
            return Done(change);
        }

        /// <summary>
        /// Reverses each area's boundary order, which turns its normal over; a one-way span along
        /// a side keeps that side.
        /// </summary>
        public Change ReverseLocalAxes(IEnumerable<Area> areas)
        {
            var list = areas?.ToList() ?? new List<Area>();
            if (!list.Any())
            {
                return Refuse("No areas were given.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var area in list)
            {
                int count = area.Vertices.Count;
                area.SetBoundary(area.Vertices.Reverse().ToList());
                // A negative SpanSide is left alone. The count > 0 test guards the modulo against
                // zero.
                if (area.SpanSide >= 0 && count > 0)
                {
                    // Side s runs from vertex s to s+1; after the reversal it becomes side
                    // count-2-s, wrapped into range. With count 4: side 0 becomes side 2, and side
                    // 3 (the closing side) gives -1, which wraps to 3.
                    area.SpanSide = ((count - 2 - area.SpanSide) % count + count) % count;
                }
                change.Modify(area);
            }
            return Done(change);
        }

        /// <summary>
        /// Meshes the areas that auto-mesh: each area's boundary less its holes, with the outlines
        /// of its other regions, the members lying in it and the nodes in it kept in the mesh. A
        /// mesh point at a model node is that node; the other points are new meshed nodes, shared
        /// between areas where they meet, with the support of an area side they lie on. Null when
        /// cancelled.
        /// </summary>
        private MeshBuild BuildMesh(CancelTaskProgress progress)
        {
            var build = new MeshBuild();
            var areas = mModel.Areas.Where(a => a.AutoMeshPlates).ToList();
            double tol = mModel.NodalTolerance;
            // New IDs continue past the largest in the model, starting from 0 when the model has
            // none.
            int nodeID = mModel.Nodes.Select(n => n.ID).DefaultIfEmpty(0).Max();
            int plateID = mModel.Plates.Select(p => p.ID).DefaultIfEmpty(0).Max();
            int springID = mModel.Springs.Select(s => s.ID).DefaultIfEmpty(0).Max();

            // Nodes by grid cell of twice the tolerance, to find a node near a point quickly.
            double cell = Math.Max(2 * tol, 1e-9);
            // Nodes are hashed by grid cell. A cell is at least 2 * tol wide, so any node within
            // tol of a point lies in the point's cell or in one of its neighbours.
            var grid = new Dictionary<(long, long, long), List<Node>>();
            (long, long, long) Cell(IPoint3D p) => ((long)Math.Floor(p.X / cell), (long)Math.Floor(p.Y / cell), (long)Math.Floor(p.Z / cell));
            void Store(Node n)
            {
                var c = Cell(n);
                if (!grid.TryGetValue(c, out var list))
                    grid[c] = list = new List<Node>();
                list.Add(n);
            }
            Node Near(IPoint3D p)
            {
                var (cx, cy, cz) = Cell(p);
                // Searches the 3×3×3 block of cells around the point and returns the first node
                // within the tolerance.
                for (long i = cx - 1; i <= cx + 1; i++)
                    for (long j = cy - 1; j <= cy + 1; j++)
                        for (long k = cz - 1; k <= cz + 1; k++)
                            if (grid.TryGetValue((i, j, k), out var list))
                            {
                                var n = list.FirstOrDefault(o => o.IsClose(p, tol));
                                if (n != null)
                                    return n;
                            }
                return null;
            }
            // Model nodes go into the grid first, so mesh points at them become those nodes rather
            // than new ones.
            foreach (var n in mModel.Nodes)
                Store(n);

            // Sides of every area count here, not only those of the area being meshed.
            var supportedSides = mModel.AreaSides.Where(s => s.Support != null && !s.Support.IsFree).ToList();
            // Soil stiffness gathered per node across all areas, so a node shared between areas
            // gets one spring with the summed stiffness.
            var soil = new Dictionary<Node, (Vector3D Direction, double Stiffness)>();

            for (int i = 0; i < areas.Count; i++)
            {
                var area = areas[i];
                if (progress != null)
                {
                    if (progress.IsCancelRequested)
                        return null;
                    progress.ProgressMessage = $"Meshing area {area.Name}";
                    // Progress is the fraction of areas started; it is set to 1 once all are done.
                    progress.ProgressFraction = (double)i / areas.Count;
                }
                Plane3D plane = area.Plane;
                if (plane == null)
                {
                    build.Warnings.Add($"Area {area.Name} has no area and was not meshed.");
                    continue;
                }
                if (!area.IsPlanar(tol))
                {
                    build.Warnings.Add($"Area {area.Name} is not flat and was not meshed.");
                    continue;
                }

                // The area's own size is used when its mesh settings override the size; otherwise
                // the project-wide maximum element area applies.
                double maxArea = area.Mesh.OverrideSize ? area.Mesh.MaxElementArea : mCriteria.MaximumElementArea;
                var mesher = new AreaMesher(plane, area.MesherOptions, tol);
                mesher.SetBoundary(area.Vertices, maxArea);
                // Region 0 is the area itself. AddRegion returns the ID under which elements of
                // that region report their OwnerID.
                var regionSettings = new Dictionary<int, MeshSettings> { [0] = area.Mesh };
                foreach (var embed in area.Embeds)
                {
                    if (embed.IsHole)
                    {
                        mesher.AddHole(embed.Vertices);
                    }
                    else if (embed.IsMeshRegion)
                    {
                        int region = mesher.AddRegion(embed.Vertices, embed.Mesh.OverrideSize ? embed.Mesh.MaxElementArea : maxArea);
                        regionSettings[region] = embed.Mesh;
                    }
                    else
                    {
                        // An embed that is neither a hole nor a mesh region keeps its closed
                        // outline as lines in the mesh; the last corner wraps round to the first.
                        var corners = embed.Vertices;
                        for (int k = 0; k < corners.Count; k++)
                            mesher.AddLine(corners[k], corners[(k + 1) % corners.Count]);
                    }
                }
                foreach (var member in mModel.Members)
                {
                    // Only members with both ends within tol of the area's plane become mesh
                    // lines.
                    if (member.Node1 != null && member.Node2 != null
                        && Math.Abs(plane.DistanceTo(member.Node1)) <= tol && Math.Abs(plane.DistanceTo(member.Node2)) <= tol)
                        mesher.AddLine(member.Node1, member.Node2);
                }
                foreach (var node in mModel.Nodes.Where(n => Math.Abs(plane.DistanceTo(n)) <= tol))
                    mesher.AddPoint(node);

                // The callback lets the mesher stop on cancellation; a false result is then told
                // apart from a plain failure below.
                if (!mesher.Generate(() => progress?.IsCancelRequested == true))
                {
                    if (progress?.IsCancelRequested == true)
                        return null;
                    build.Warnings.Add($"Area {area.Name} could not be meshed.");
                    continue;
                }
                if (mesher.Elements.Count == 0)
                {
                    build.Warnings.Add($"Area {area.Name} made no plates.");
                    continue;
                }

                var nodeOf = new Dictionary<MeshNode, Node>();
                foreach (var point in mesher.Nodes)
                {
                    Node node = Near(point);
                    // No node is near this point, so a new meshed node is made. It goes into the
                    // grid at once, so later areas meeting here share it.
                    if (node == null)
                    {
                        // The name and the ID use the same number, so the name matches the ID.
                        var meshed = new MeshedNode(point.X, point.Y, point.Z, $"MN{nodeID + 1}", area.ID) { ID = ++nodeID };
                        var side = supportedSides.FirstOrDefault(s => OnSegment(s.V1, s.V2, point, tol));
                        if (side != null)
                            meshed.Support = new SupportCondition(side.Support);
                        build.Nodes.Add(meshed);
                        Store(meshed);
                        node = meshed;
                    }
                    nodeOf[point] = node;
                }

                Vector3D normal = new Vector3D(area.NormalDirection);
                foreach (var element in mesher.Elements)
                {
                    // Elements with an owner ID not in the table fall back to the area's settings.
                    MeshSettings settings = regionSettings.TryGetValue(element.OwnerID, out var s) ? s : area.Mesh;
                    var corners = element.CornerPoints.Cast<MeshNode>().Select(p => nodeOf[p]).ToList();
                    // The name and the ID share a number: with 12 as the largest plate ID, the
                    // first plate is MP13 with ID 13.
                    var plate = new MeshedPlate($"MP{plateID + 1}", corners, settings, area.ID) { ID = ++plateID };
                    build.Plates.Add(plate);
                    build.Elements.Add(new MeshElement(element.CornerPoints, area.ID));

                    if (settings.CreateSoilSprings)
                    {
                        // Springs act along the area normal, or against it for the bottom face.
                        var direction = settings.SoilSpringBottomFace ? new Vector3D(-normal.X, -normal.Y, -normal.Z) : new Vector3D(normal.X, normal.Y, normal.Z);
                        // Each corner takes an equal share of plate area times subgrade. With an
                        // area of 0.5, 4 corners and a subgrade of 2000, each corner gets 250.
                        double share = plate.Area / corners.Count * settings.SoilSubgrade;
                        foreach (var node in corners)
                        {
                            double before = soil.TryGetValue(node, out var existing) ? existing.Stiffness : 0;
                            // For a node not seen before, existing is the default tuple: its
                            // Direction is null, so this element's direction is used. Later
                            // elements only add stiffness.
                            soil[node] = (existing.Direction ?? direction, before + share);
                        }
                    }
                }
            }

            // Springs are made once all areas are meshed, so each node's stiffness is complete.
            foreach (var pair in soil)
            {
                build.Springs.Add(new Spring($"MS{springID + 1}", pair.Key, pair.Value.Direction, pair.Value.Stiffness, DOFType.Translational, false, OneWayAction.Normal)
                {
                    ID = ++springID
                });
            }
            if (progress != null)
                progress.ProgressFraction = 1;
            return build;
        }

        /// <summary>
        /// True when the point lies on the segment a-b, within the tolerance.
        /// </summary>
        private static bool OnSegment(IPoint3D a, IPoint3D b, IPoint3D p, double tol)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, dz = b.Z - a.Z;
            double len2 = dx * dx + dy * dy + dz * dz;
            // Projects p onto the line and clamps the projection to the segment. A zero-length
            // segment uses t = 0, which measures from a.
            double t = len2 > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy + (p.Z - a.Z) * dz) / len2)) : 0;
            double ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y, ez = a.Z + t * dz - p.Z;
            // Squared distances are compared, so no square root is needed. With a=(0,0,0),
            // b=(10,0,0), p=(5,0.01,0) and tol 0.02: t = 0.5, giving 1e-4 ≤ 4e-4, so p is on the
            // segment.
            return ex * ex + ey * ey + ez * ez <= tol * tol;
        }
    }
}
