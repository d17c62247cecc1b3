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
    /// Whole-model commands: deleting objects (with what depends on them), renaming, moving and
    /// rotating the model, and applying the model check's fixes.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// A new member between the nodes with the model's next-member settings.
        /// </summary>
        private Member NewMember(string name, Node node1, Node node2)
        {
            var template = mModel.NextMemberTemplate;
            if (template == null)
            {
                return new Member(name, node1, node2, MemberSection.CreateDefault(ShapeSource.DatabaseShape));
            }
            var member = new Member(template) { ID = 0, Name = name };
            member.Node1 = node1;
            member.Node2 = node2;
            return member;
        }

        /// <summary>
        /// Adds a model object (it gets its ID and, when unnamed, the next free name) and records it.
        /// </summary>
        private void AddObject(StructureObject item, Change change)
        {
            mModel.Add(item);
            change.Add(item);
        }

        /// <summary>
        /// Removes an object from the project with everything that depends on it: the elements
        /// on a node (members, cables, plates, springs), the loads on an object, and each removed
        /// object's selection. Everything removed is recorded in the change.
        /// </summary>
        private void RemoveObject(BaseData item, Change change)
        {
            if (item == null || change.Removed.Contains(item))
            {
                return;
            }
            switch (item)
            {
                case StickeyNote note:
                    if (!mNotes.Remove(note))
                        return;
                    break;
                case Load load:
                    if (!mLoadManager.RemoveLoad(load))
                        return;
                    break;
                case StructureObject structure:
                    if (structure is Node node)
                    {
                        foreach (var member in mModel.Members.Where(m => m.Node1 == node || m.Node2 == node).ToList())
                            RemoveObject(member, change);
                        foreach (var cable in mModel.Cables.Where(c => c.Node1 == node || c.Node2 == node).ToList())
                            RemoveObject(cable, change);
                        foreach (var plate in mModel.Plates.Where(p => p.Nodes.Contains(node)).ToList())
                            RemoveObject(plate, change);
                        foreach (var spring in mModel.Springs.Where(s => s.Node == node).ToList())
                            RemoveObject(spring, change);
                    }
                    foreach (var load in mLoadManager.Loads.Where(l => l.AssociatedData == item).ToList())
                    {
                        RemoveObject(load, change);
                    }
                    if (!mModel.Remove(structure))
                        return;
                    break;
                default:
                    return;
            }
            item.PrivateProjectSelect(BaseData.SelectAction.Unset);
            change.Remove(item);
        }

        public Change Delete(BaseData toRemove)
        {
            return Delete(toRemove == null ? Enumerable.Empty<BaseData>() : new[] { toRemove });
        }

        /// <summary>
        /// Removes the objects (model objects, loads, notes) and what depends on them.
        /// </summary>
        public Change Delete(IEnumerable<BaseData> toRemove)
        {
            var change = new Change(ChangeType.Data);
            foreach (var item in (toRemove ?? Enumerable.Empty<BaseData>()).ToList())
            {
                RemoveObject(item, change);
            }
            if (change.IsEmpty)
            {
                return Refuse("Nothing was removed.");
            }
            return Done(change);
        }

        /// <summary>
        /// Removes the selected objects that the views show (<paramref name="isVisibleForDelete"/>).
        /// </summary>
        public Change DeleteSelected(Func<BaseData, bool> isVisibleForDelete)
        {
            var selected = SelectedItems().Where(i => isVisibleForDelete == null || isVisibleForDelete(i)).ToList();
            if (!selected.Any())
            {
                return Refuse("Nothing visible is selected.");
            }
            return Delete(selected);
        }

        /// <summary>
        /// Renumbers the nodes, members, plates, springs, cables, vertices and areas (all, or the
        /// selected ones) with the prefixes and first number given. Refused when a new name is
        /// that of an object of the kind that keeps its name.
        /// </summary>
        public Change RenameModel(RenameData renamer)
        {
            if (renamer == null)
            {
                return Refuse("No renaming was given.");
            }
            var names = new List<KeyValuePair<StructureObject, string>>();
            string error = Rename(mModel.Nodes, renamer.NodePrefix, renamer, names)
                ?? Rename(mModel.Members, renamer.MemberPrefix, renamer, names)
                ?? Rename(mModel.Plates, renamer.PlatePrefix, renamer, names)
                ?? Rename(mModel.Springs, renamer.SpringPrefix, renamer, names)
                ?? Rename(mModel.Cables, renamer.CablePrefix, renamer, names)
                ?? Rename(mModel.Vertices, renamer.VertexPrefix, renamer, names)
                ?? Rename(mModel.Areas, renamer.AreaPrefix, renamer, names);
            if (error != null)
            {
                return Refuse(error);
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in names.Where(p => p.Key.Name != p.Value))
            {
                pair.Key.Name = pair.Value;
                change.Modify(pair.Key);
            }
            return change.IsEmpty ? Refuse("Every object already has its new name.") : Done(change);
        }

        /// <summary>
        /// Collects the new names of one kind; null, or the clash that forbids them.
        /// </summary>
        private static string Rename<T>(IEnumerable<T> objects, string prefix, RenameData renamer, List<KeyValuePair<StructureObject, string>> names) where T : StructureObject
        {
            var list = objects.ToList();
            var renamed = renamer.NewNames(list, prefix ?? string.Empty);
            var kept = new HashSet<string>(list.Except(renamed.Select(p => p.Key)).Select(o => o.Name));
            var clash = renamed.FirstOrDefault(p => kept.Contains(p.Value));
            if (clash.Key != null)
            {
                return $"The name {clash.Value} is already used by an object that is not renamed.";
            }
            names.AddRange(renamed.Select(p => new KeyValuePair<StructureObject, string>(p.Key, p.Value)));
            return null;
        }

        /// <summary>
        /// The nodes and vertices of the selected objects (or of the whole model).
        /// </summary>
        private List<IMutablePoint3D> ModelPoints(bool onlySelected)
        {
            bool Take(BaseData o) => !onlySelected || o.IsSelected;
            return mModel.Nodes.Where(Take).Cast<IMutablePoint3D>()
                .Concat(mModel.Members.Where(Take).SelectMany(m => new[] { m.Node1, m.Node2 }))
                .Concat(mModel.Cables.Where(Take).SelectMany(c => new[] { c.Node1, c.Node2 }))
                .Concat(mModel.Plates.Where(Take).SelectMany(p => p.Nodes))
                .Concat(mModel.Springs.Where(Take).Select(s => s.Node))
                .Concat(mModel.Vertices.Where(Take))
                .Concat(mModel.Areas.Where(Take).SelectMany(a => a.Vertices.Concat(a.Embeds.SelectMany(e => e.Vertices))))
                .Concat(mModel.Foundations.Where(Take).SelectMany(f => f.Vertices))
                .Where(p => p != null).Distinct().ToList();
        }

        /// <summary>
        /// Moves the points to where <paramref name="place"/> puts them and records them.
        /// </summary>
        private Change Transform(List<IMutablePoint3D> points, Func<IPoint3D, Point3D> place, CancelTaskProgress progress)
        {
            if (!points.Any())
            {
                return Refuse("Nothing is selected to move.");
            }
            var change = new Change(ChangeType.Data);
            for (int i = 0; i < points.Count; i++)
            {
                var to = place(points[i]);
                points[i].X = to.X;
                points[i].Y = to.Y;
                points[i].Z = to.Z;
                change.Modify(points[i] as BaseData);
                if (progress != null && i % 1000 == 0)
                    progress.ProgressFraction = (double)i / points.Count;
            }
            return Done(change);
        }

        /// <summary>
        /// Moves the selected objects or the whole model by the offset, or the whole model so that
        /// its center, its minimum coordinates or the point (x, y, z) is at the origin.
        /// </summary>
        public Change MoveModel(double x, double y, double z, StructureObject.MoveMethod method, CancelTaskProgress progress)
        {
            Point3D offset;
            switch (method)
            {
                case StructureObject.MoveMethod.EntireModelToGeometricCenter:
                    offset = mModel.GeometricCentroid.WithMultiply(-1);
                    break;
                case StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate:
                    offset = mModel.MinimumCoordinates.WithMultiply(-1);
                    break;
                case StructureObject.MoveMethod.MoveOrigin:
                    offset = new Point3D(-x, -y, -z);
                    break;
                default:
                    offset = new Point3D(x, y, z);
                    break;
            }
            return Transform(ModelPoints(method == StructureObject.MoveMethod.Selected), p => new Point3D(p.X + offset.X, p.Y + offset.Y, p.Z + offset.Z), progress);
        }

        /// <summary>
        /// Turns the selected objects (or the whole model) by the angle in radians about the axis
        /// through the point; members along the axis turn their beta angle with it.
        /// </summary>
        public Change RotateModel(IPoint3D aboutPoint, Vector3D aboutAxis, double angle, bool onlySelected, CancelTaskProgress progress)
        {
            var axis = aboutAxis == null ? null : new Vector3D(aboutAxis);
            if (aboutPoint == null || axis == null || axis.Normalize() != null)
            {
                return Refuse("The axis of rotation needs a direction.");
            }
            var points = ModelPoints(onlySelected);
            var change = Transform(points, p => CopyInformation.Rotate(p, aboutPoint, axis, angle), progress);
            if (!change.HasError)
            {
                var moved = new HashSet<IMutablePoint3D>(points);
                foreach (var member in mModel.Members.Where(m => moved.Contains(m.Node1) && moved.Contains(m.Node2)))
                {
                    double along = member.LocalX.Dot(axis);
                    if (Math.Abs(Math.Abs(along) - 1) < 1e-9)
                    {
                        member.Beta += angle * Math.Sign(along);
                        change.Modify(member);
                    }
                }
            }
            return change;
        }

        /// <summary>
        /// Applies the fixes the model check proposed: removes the objects (and loads) named by ID
        /// and kind, gives nodes their new supports, splits the quadrilateral plates into two
        /// triangles and removes the vertices no area or foundation uses.
        /// </summary>
        public Change FixCheckModelErrors(ModelCheckInformation info)
        {
            if (info == null || !info.NeedsFixing)
            {
                return Refuse("The model check proposed no fixes.");
            }
            var change = new Change(ChangeType.Data);
            var candidates = AllModelObjects().Cast<BaseData>().Concat(mLoadManager.Loads).ToList();
            foreach (var (id, type) in info.Deleted.Select(d => (d.Item1, d.Item2)))
            {
                RemoveObject(candidates.FirstOrDefault(o => o.ID == id && type.IsInstanceOfType(o)), change);
            }
            foreach (var (id, support) in info.Modified.Select(d => (d.Item1, d.Item2)))
            {
                var node = mModel.Nodes.FirstOrDefault(n => n.ID == id);
                if (node != null)
                {
                    node.Support = support;
                    change.Modify(node);
                }
            }
            foreach (var plate in info.Split.Select(id => mModel.Plates.FirstOrDefault(p => p.ID == id && !p.IsATriangle)).Where(p => p != null).ToList())
            {
                ReplacePlate(plate, Triangles(plate), change);
            }
            if (info.StrayVertices > 0)
            {
                foreach (var vertex in mModel.Vertices.Where(v => !mModel.Areas.Any(a => a.UsesVertex(v)) && !mModel.Foundations.Any(f => f.UsesVertex(v))).ToList())
                {
                    RemoveObject(vertex, change);
                }
                mModel.UpdateAreaSides(change);
            }
            return change.IsEmpty ? Refuse("Nothing needed fixing any more.") : Done(change);
        }
    }
}
