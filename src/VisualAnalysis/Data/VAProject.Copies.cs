using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Copying model objects: generated copies (rectangular, circular, mirror or linear patterns),
    /// the project's own clipboard, and the objects of another model or project added to this one.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// The objects copied to the clipboard: detached copies (they belong to no model), so a
        /// paste still works after the originals changed or went.
        /// </summary>
        private List<StructureObject> mClipBoard = new List<StructureObject>();

        /// <summary>
        /// Copies the objects, each point placed by <paramref name="place"/>. With a change the
        /// copies join the model: a copied node (or vertex) where one already is, is that one, an
        /// element joining the same nodes as an existing one is that one, and with
        /// <paramref name="byName"/> an object named like an existing object of its kind is that
        /// object, which takes the incoming values; a copy keeps its name unless taken. Without a change the copies stay detached.
        /// Returns each original's counterpart (copied or existing), the nodes and vertices too.
        /// </summary>
        private Dictionary<BaseData, BaseData> CopyObjects(IEnumerable<StructureObject> objects, Func<IPoint3D, Point3D> place, Change change, bool byName = false)
        {
            var map = new Dictionary<BaseData, BaseData>();
            T Existing<T>(T original, IEnumerable<T> list) where T : BaseData
                => change != null && byName ? list.FirstOrDefault(o => o.Name == original.Name) : null;
            // A merged object named like an existing one updates it (its references mapped).
            void Update(BaseData existing, Action assign)
            {
                assign();
                change.Modify(existing);
            }
            void Add(StructureObject original, StructureObject copy)
            {
                copy.ID = 0;
                if (change != null)
                {
                    if (AllModelObjects().Any(o => o.GetType() == copy.GetType() && o.Name == copy.Name))
                        copy.Name = string.Empty;
                    AddObject(copy, change);
                }
                map[original] = copy;
            }
            Node MapNode(Node n)
            {
                if (map.TryGetValue(n, out var done))
                    return (Node)done;
                var at = place(n);
                var node = Existing(n, mModel.Nodes);
                if (node != null && !node.IsSameAs(n))
                    Update(node, () => node.CopyFrom(n));
                node = node ?? (change != null ? FindNode(at) : null);
                if (node != null)
                    map[n] = node;
                else
                    Add(n, node = new Node(n) { X = at.X, Y = at.Y, Z = at.Z });
                return node;
            }
            Vertex MapVertex(Vertex v)
            {
                if (map.TryGetValue(v, out var done))
                    return (Vertex)done;
                var at = place(v);
                var vertex = Existing(v, mModel.Vertices)
                    ?? (change != null ? mModel.Vertices.FirstOrDefault(x => x.DistanceTo(at) <= mCriteria.NodalTolerance) : null);
                if (vertex != null)
                    map[v] = vertex;
                else
                    Add(v, vertex = new Vertex(v) { X = at.X, Y = at.Y, Z = at.Z });
                return vertex;
            }
            bool Joins(Node a, Node b, Node c, Node d) => (a == c && b == d) || (a == d && b == c);

            foreach (var item in objects.ToList())
            {
                switch (item)
                {
                    case Node n:
                        MapNode(n);
                        break;
                    case Vertex v:
                        MapVertex(v);
                        break;
                    case Member m:
                    {
                        Node n1 = MapNode(m.Node1), n2 = MapNode(m.Node2);
                        var named = Existing(m, mModel.Members);
                        if (named != null && n1 != n2)
                            Update(named, () => { named.CopyFrom(m); named.Node1 = n1; named.Node2 = n2; named.Section = named.Section == null ? null : mModel.UseSection(named.Section); });
                        var same = named ?? (change != null ? mModel.Members.FirstOrDefault(x => Joins(x.Node1, x.Node2, n1, n2)) : null);
                        if (same != null)
                            map[m] = same;
                        else if (n1 != n2)
                            Add(m, new Member(m) { Node1 = n1, Node2 = n2 });
                        break;
                    }
                    case Cable c:
                    {
                        Node n1 = MapNode(c.Node1), n2 = MapNode(c.Node2);
                        var named = Existing(c, mModel.Cables);
                        if (named != null && n1 != n2)
                            Update(named, () => { named.CopyFrom(c); named.Node1 = n1; named.Node2 = n2; });
                        var same = named ?? (change != null ? mModel.Cables.FirstOrDefault(x => Joins(x.Node1, x.Node2, n1, n2)) : null);
                        if (same != null)
                            map[c] = same;
                        else if (n1 != n2)
                            Add(c, new Cable(c) { Node1 = n1, Node2 = n2 });
                        break;
                    }
                    case Plate p:
                    {
                        var nodes = p.Nodes.Select(MapNode).ToList();
                        var named = Existing(p, mModel.Plates);
                        if (named != null && nodes.Distinct().Count() == nodes.Count)
                            Update(named, () => { named.CopyFrom(p); named.SetNodes(nodes); });
                        var same = named ?? (change != null ? mModel.Plates.FirstOrDefault(x => x.NodeCount == nodes.Count && nodes.All(x.UsesNode)) : null);
                        if (same != null)
                        {
                            map[p] = same;
                        }
                        else if (nodes.Distinct().Count() == nodes.Count)
                        {
                            var copy = new Plate(p);
                            copy.SetNodes(nodes);
                            Add(p, copy);
                        }
                        break;
                    }
                    case Spring s:
                    {
                        var node = MapNode(s.Node);
                        var named = Existing(s, mModel.Springs);
                        if (named != null)
                        {
                            Update(named, () => { named.CopyFrom(s); named.Node = node; });
                            map[s] = named;
                        }
                        else
                        {
                            Add(s, new Spring(s) { Node = node });
                        }
                        break;
                    }
                    case Area a:
                    {
                        var copy = new Area(a);
                        copy.SetBoundary(a.Vertices.Select(MapVertex).ToList());
                        foreach (var embed in copy.Embeds)
                            embed.SetBoundary(embed.Vertices.Select(MapVertex).ToList());
                        Add(a, copy);
                        break;
                    }
                    case Foundation f:
                    {
                        var copy = new Foundation(f);
                        copy.SetBoundary(f.Vertices.Select(MapVertex).ToList());
                        Add(f, copy);
                        break;
                    }
                }
            }
            if (change != null && change.Added.OfType<Panel>().Any())
            {
                mModel.UpdateAreaSides(change);
            }
            return map;
        }

        /// <summary>
        /// A copy of the load on another object of the same kind, or null for a load that cannot
        /// be moved (a generated load).
        /// </summary>
        private static Load CloneOn(Load load, BaseData target)
        {
            var copy = load.Clone();
            switch (copy)
            {
                case NodeLoad l when target is Node n: l.Node = n; break;
                case MemberLoad l when target is Member m: l.Member = m; break;
                case PlateLoad l when target is Plate p: l.Plate = p; break;
                case AreaLoad l when target is Area a: l.Area = a; break;
                case AreaSideLoad l when target is AreaSide s: l.Side = s; break;
                default: return null;
            }
            return copy;
        }

        /// <summary>
        /// Copies each load whose object was copied onto the copy, in <paramref name="toCase"/>
        /// (or the load's own case when null).
        /// </summary>
        private void CopyLoads(IEnumerable<Load> loads, Dictionary<BaseData, BaseData> map, Func<Load, LoadCase> toCase, Change change)
        {
            foreach (var load in loads.ToList())
            {
                if (load.AssociatedData == null || !map.TryGetValue(load.AssociatedData, out var target) || target == load.AssociatedData)
                    continue;
                var copy = CloneOn(load, target);
                var loadCase = toCase(load);
                if (copy == null || loadCase == null || !loadCase.AcceptsNewLoads)
                    continue;
                mLoadManager.AddLoad(copy, loadCase);
                change.Add(copy);
            }
        }

        /// <summary>
        /// Makes copies of the objects (with their loads) by the pattern the user chooses; with
        /// circular copies that turn the beta angle, members along the axis turn with them.
        /// </summary>
        private Change GenerateCopies(IEnumerable<StructureObject> objects, IGenerateCopiesControl copyControl, CancelTaskProgress progress)
        {
            var source = objects.ToList();
            if (!source.Any())
            {
                copyControl?.ReportNothingToCopy();
                return new Change(ChangeType.NoAction);
            }
            var loads = mLoadManager.Loads.Where(l => source.Contains(l.AssociatedData)).ToList();
            var info = copyControl?.CollectCopyInformation(source, loads, false);
            if (info == null)
            {
                return new Change(ChangeType.NoAction);
            }
            string error = info.IsValid();
            if (error != null)
            {
                return Refuse(error);
            }
            var change = new Change(ChangeType.Data);
            var placements = info.Placements();
            for (int i = 0; i < placements.Count && !(progress?.IsCancelRequested ?? false); i++)
            {
                if (progress != null)
                    progress.ProgressFraction = (double)i / placements.Count;
                var map = CopyObjects(info.Objects, placements[i].Item1, change);
                CopyLoads(info.Loads, map, l => l.LoadCase, change);
                if (info.RotatesBeta)
                {
                    foreach (var member in map.Values.OfType<Member>().Where(m => change.Added.Contains(m)))
                    {
                        double along = member.LocalX.Dot(info.CircularAxis);
                        if (Math.Abs(Math.Abs(along) - 1) < 1e-9)
                            member.Beta += placements[i].Item2 * Math.Sign(along);
                    }
                }
            }
            return change.IsEmpty ? Refuse("No copies were made: they would all fall on existing objects.") : Done(change);
        }

        /// <summary>
        /// Copies the selected objects by a pattern the user chooses.
        /// </summary>
        public Change GenerateCopiesFromSelected(IGenerateCopiesControl copyControl, CancelTaskProgress progress)
        {
            return GenerateCopies(SelectedModelObjects().Where(o => !(o is AreaSide)), copyControl, progress);
        }

        /// <summary>
        /// Pastes the clipboard's objects by a pattern the user chooses.
        /// </summary>
        public Change GenerateCopiesFromClipBoard(IGenerateCopiesControl copyControl, CancelTaskProgress progress)
        {
            return GenerateCopies(mClipBoard, copyControl, progress);
        }

        /// <summary>
        /// Puts detached copies of the selected objects on the project's clipboard.
        /// </summary>
        public void CopySelectedToClipBoard()
        {
            var selected = SelectedModelObjects().Where(o => !(o is AreaSide)).ToList();
            var map = CopyObjects(selected, p => new Point3D(p.X, p.Y, p.Z), null);
            mClipBoard = selected.Where(map.ContainsKey).Select(o => (StructureObject)map[o]).ToList();
        }

        /// <summary>
        /// Every object of the model, the nodes and vertices first.
        /// </summary>
        private static IEnumerable<StructureObject> ObjectsOf(VAModel model)
        {
            return model.Nodes.Cast<StructureObject>().Concat(model.Vertices).Concat(model.Members).Concat(model.Cables)
                .Concat(model.Plates).Concat(model.Springs).Concat(model.Areas).Concat(model.Foundations);
        }

        /// <summary>
        /// Adds the objects of another model (a generated structure) to this one; nodes that fall
        /// on existing nodes are those nodes.
        /// </summary>
        public Change AddModel(VAModel newModel, CancelTaskProgress progress)
        {
            if (newModel == null || !ObjectsOf(newModel).Any())
            {
                return Refuse("The model to add is empty.");
            }
            var change = new Change(ChangeType.Data);
            CopyObjects(ObjectsOf(newModel), p => new Point3D(p.X, p.Y, p.Z), change);
            return change.IsEmpty ? Refuse("Everything in the model to add is already in this one.") : Done(change);
        }

        /// <summary>
        /// Adds another project's model, its library materials of names new here and its loads to
        /// this one: objects whose names are taken get new names, and the loads go into this project's load cases of the same names (made
        /// when missing); its other cases are taken as <see cref="MergeCases"/> says. The progress
        /// may be null.
        /// </summary>
        public Change AddProject(IReadOnlyVAProject newProject, CancelTaskProgress progress)
        {
            return AddProject(newProject, progress, false);
        }

        /// <summary>
        /// Merges another project (an import) into this one like <see cref="AddProject(IReadOnlyVAProject, CancelTaskProgress)"/>,
        /// except that an imported node, member, cable, plate or spring named like an existing object
        /// of its kind is that object: it takes the imported values, and imported loads on it land
        /// on it.
        /// </summary>
        public Change MergeProject(IReadOnlyVAProject importProject, CancelTaskProgress progress)
        {
            return AddProject(importProject, progress, true);
        }

        private Change AddProject(IReadOnlyVAProject other, CancelTaskProgress progress, bool byName)
        {
            if (other == null || other == this)
            {
                return Refuse("No project to add was given.");
            }
            var change = new Change(ChangeType.Data);
            progress?.StartNew("Adding the model");
            var map = CopyObjects(ObjectsOf(other.Model), p => new Point3D(p.X, p.Y, p.Z), change, byName);
            mMaterials.AddRange(other.Materials.Where(m => FindLibraryMaterial(m.ShortName) == null).ToList());
            if (other.LoadManager is LoadManager loads)
            {
                if (progress != null)
                    progress.ProgressMessage = "Adding the loads";
                foreach (var otherCase in loads.LoadCases.OfType<ServiceCase>())
                {
                    if (mLoadManager.FindCase(otherCase.Name) == null)
                    {
                        var newCase = new ServiceCase(otherCase) { ID = 0 };
                        mLoadManager.AddServiceCase(newCase);
                        change.Add(newCase);
                    }
                }
                MergeCases(loads, map, change);
                CopyLoads(loads.Loads, map, l => mLoadManager.FindCase(l.LoadCase?.Name), change);
            }
            return change.IsEmpty ? Refuse("Everything in the project to add is already in this one.") : Done(change);
        }

        /// <summary>
        /// Takes the imported custom combinations, their factors naming this project's service cases
        /// of the same names: one named like a custom combination here replaces its factors, the
        /// others are added. A name taken by a case of another kind (or a code combination) is left.
        /// Then the imported mode-shape, response-spectrum, time-history, moving-load and result
        /// superposition cases whose names are free here are added, a response case using this
        /// project's mode-shape case and spectrum of its names (the spectrum added when missing), a
        /// moving-load case this project's counterparts of its members (<paramref name="map"/>) and
        /// its truck of that name (added when missing); a superposition case keeps the names of its
        /// cases. Time-history loads follow with the loads.
        /// </summary>
        private void MergeCases(LoadManager imported, Dictionary<BaseData, BaseData> map, Change change)
        {
            foreach (var combination in imported.FactoredCombinations.Where(c => c.IsCustom))
            {
                var template = new FactoredCombination(combination);
                template.CasesAndFactors.Clear();
                foreach (var pair in combination.CasesAndFactors)
                {
                    if (mLoadManager.FindCase(pair.Key.Name) is ServiceCase serviceCase)
                        template.AddServiceCase(serviceCase, pair.Value);
                }
                var existing = mLoadManager.FindCase(combination.Name);
                if (existing == null)
                {
                    template.ID = 0;
                    mLoadManager.AddCustomCombination(template);
                    change.Add(template);
                }
                else if (existing is FactoredCombination old && old.IsCustom && !old.SameFactors(template))
                {
                    template.ID = old.ID;
                    mLoadManager.ModifyCombination(old, template);
                    change.Modify(old);
                }
            }
            foreach (var other in imported.ModeShapeCases.Cast<LoadCase>().Concat(imported.ResponseCases).Concat(imported.TimeHistoryCases)
                         .Concat(imported.MovingLoadCases).Concat(imported.ResultSuperpositionCases))
            {
                if (mLoadManager.FindCase(other.Name) != null)
                    continue;
                var copy = (LoadCase)other.Clone();
                if (copy is ResponseCase response)
                {
                    response.ModeShapeCase = mLoadManager.ModeShapeCases.FirstOrDefault(m => m.Name == response.ModeShapeCase?.Name);
                    response.Spectrum = mLoadManager.CurrentSpectra.FirstOrDefault(s => s.Name == response.Spectrum?.Name) ?? response.Spectrum;
                    if (response.Spectrum != null && !mLoadManager.CurrentSpectra.Contains(response.Spectrum))
                        mLoadManager.AddSpectrum(response.Spectrum);
                }
                if (copy is MovingLoadCase moving)
                {
                    moving.MovingLoadMembers = moving.MovingLoadMembers.Select(m => (Member)map[m]);
                    moving.Truck = mLoadManager.CurrentTrucks.FirstOrDefault(t => t.Name == moving.Truck?.Name) ?? moving.Truck;
                    if (moving.Truck != null && !mLoadManager.CurrentTrucks.Contains(moving.Truck))
                        mLoadManager.AddTruck(moving.Truck);
                }
                copy.ID = 0;
                mLoadManager.AddCase(copy);
                change.Add(copy);
            }
        }
    }
}
