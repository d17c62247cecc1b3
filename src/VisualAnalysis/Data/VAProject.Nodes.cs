using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Node commands. A node placed within the nodal tolerance of an existing node is that node.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// The node within the nodal tolerance of the point, or null.
        /// </summary>
        private Node FindNode(IPoint3D point)
        {
            return mModel.Nodes.FirstOrDefault(n => n.IsClose(point, mCriteria.NodalTolerance));
        }

        /// <summary>
        /// The node at the point: the existing one, or a new one added to the model (and to the
        /// change).
        /// </summary>
        private Node NodeAt(IPoint3D point, string name, Change change)
        {
            var node = FindNode(point);
            if (node == null)
            {
                node = new Node(point.X, point.Y, point.Z, name ?? string.Empty);
                if (mCriteria.IsPlaneStructure)
                {
                    node.Z = 0;
                }
                AddObject(node, change);
            }
            return node;
        }

        public Change AddNode(double x, double y, double z)
        {
            var change = new Change(ChangeType.Data);
            var point = new Point3D(x, y, z);
            if (FindNode(point) != null)
            {
                return Refuse($"A node already exists at {point.Print()}.");
            }
            NodeAt(point, null, change);
            return Done(change);
        }

        /// <summary>
        /// Adds the node as it is (with its support and mass); refused where a node already is.
        /// </summary>
        public Change AddNode(Node node)
        {
            if (node == null)
            {
                return Refuse("No node was given.");
            }
            var existing = FindNode(node);
            if (existing != null)
            {
                return Refuse($"Node {existing.Name} is already at {node.Print(4, false, true)}.");
            }
            if (!string.IsNullOrEmpty(node.Name) && mModel.Nodes.Any(n => n.Name == node.Name))
            {
                return Refuse($"A node named {node.Name} already exists.");
            }
            var change = new Change(ChangeType.Data);
            AddObject(node, change);
            return Done(change);
        }

        /// <summary>
        /// Adds a node at each point that has none yet.
        /// </summary>
        public Change AddNodes(IEnumerable<IPoint3D> locations)
        {
            return AddNodes(locations?.Select(p => Tuple.Create(p, (string)null)));
        }

        /// <summary>
        /// Adds a node with the given name (or the next free name when null or taken) at each
        /// point that has none yet.
        /// </summary>
        public Change AddNodes(IEnumerable<Tuple<IPoint3D, string>> nodes)
        {
            if (nodes == null)
            {
                return Refuse("No nodes were given.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var (point, name) in nodes)
            {
                string free = name != null && !mModel.Nodes.Any(n => n.Name == name) ? name : null;
                NodeAt(point, free, change);
            }
            if (change.IsEmpty)
            {
                return Refuse("Nodes already exist at every location.");
            }
            return Done(change);
        }

        public Change ModifyNode(Node original, Node template)
        {
            return ModifyNodes(ModificationSet.Create(original, template));
        }

        /// <summary>
        /// Gives each node its template's values. Refused as a whole when a node would move onto
        /// another node or take another node's name.
        /// </summary>
        public Change ModifyNodes(ModificationSet<Node> nodes)
        {
            if (nodes == null || nodes.Count == 0)
            {
                return Refuse("No nodes were given.");
            }
            var originals = new HashSet<Node>(nodes.Select(p => p.Original));
            foreach (var pair in nodes)
            {
                if (!mModel.Nodes.Contains(pair.Original))
                {
                    return Refuse($"Node {pair.Original?.Name} is not in the model.");
                }
                var clash = mModel.Nodes.FirstOrDefault(n => !originals.Contains(n) && n.IsClose(pair.Template, mCriteria.NodalTolerance));
                if (clash != null)
                {
                    return Refuse($"Node {pair.Original.Name} would be on node {clash.Name}.");
                }
                if (pair.Template.Name != pair.Original.Name && mModel.Nodes.Any(n => n != pair.Original && n.Name == pair.Template.Name))
                {
                    return Refuse($"A node named {pair.Template.Name} already exists.");
                }
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in nodes)
            {
                pair.Original.CopyFrom(pair.Template);
                change.Modify(pair.Original);
            }
            return Done(change);
        }

        /// <summary>
        /// Moves the node to the point; refused when another node is there.
        /// </summary>
        public Change DragNode(Node node, IPoint3D destination)
        {
            if (node == null || destination == null || !mModel.Nodes.Contains(node))
            {
                return Refuse("The node is not in the model.");
            }
            var clash = mModel.Nodes.FirstOrDefault(n => n != node && n.IsClose(destination, mCriteria.NodalTolerance));
            if (clash != null)
            {
                return Refuse($"Node {clash.Name} is already at {destination.Print()}.");
            }
            node.MoveTo(destination);
            var change = new Change(ChangeType.Data);
            change.Modify(node);
            return Done(change);
        }

        /// <summary>
        /// Merges each group of close nodes (and vertices) that the consolidator found into one
        /// node at the group's chosen point: the first node of the group stays and moves there,
        /// and every member, cable, plate and spring end on the others is moved onto it before
        /// they are removed. Members that end up with both ends on one node are removed too.
        /// </summary>
        public Change ConsolidateCloseNodes(NodeConsolidator nc)
        {
            string error = nc?.IsValid(this);
            if (nc == null || error != null)
            {
                return Refuse(error ?? "Nothing to consolidate.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var (nodes, vertices, point) in nc.CloseGroups.Select(g => (g.Item1, g.Item2, g.Item3)))
            {
                if (nc.ConsolidateNodes && nodes.Count > 0)
                {
                    var keep = nodes[0];
                    keep.MoveTo(point);
                    change.Modify(keep);
                    foreach (var other in nodes.Skip(1))
                    {
                        ReplaceNode(other, keep, change);
                    }
                }
                if (nc.ConsolidateVertices && vertices.Count > 0)
                {
                    var keep = vertices[0];
                    keep.X = point.X;
                    keep.Y = point.Y;
                    keep.Z = point.Z;
                    change.Modify(keep);
                    foreach (var other in vertices.Skip(1))
                    {
                        mModel.ReplaceVertex(other, keep);
                        RemoveObject(other, change);
                    }
                }
            }
            if (change.IsEmpty)
            {
                return Refuse("No nodes were close enough to consolidate.");
            }
            return Done(change);
        }

        /// <summary>
        /// Moves every end on <paramref name="from"/> to <paramref name="to"/> and removes
        /// <paramref name="from"/>; members and cables left with both ends on one node go too.
        /// </summary>
        private void ReplaceNode(Node from, Node to, Change change)
        {
            foreach (var member in mModel.Members.Where(m => m.Node1 == from || m.Node2 == from).ToList())
            {
                if (member.Node1 == from) member.Node1 = to;
                if (member.Node2 == from) member.Node2 = to;
                change.Modify(member);
                if (member.Node1 == member.Node2)
                {
                    RemoveObject(member, change);
                }
            }
            foreach (var cable in mModel.Cables.Where(c => c.Node1 == from || c.Node2 == from).ToList())
            {
                if (cable.Node1 == from) cable.Node1 = to;
                if (cable.Node2 == from) cable.Node2 = to;
                change.Modify(cable);
                if (cable.Node1 == cable.Node2)
                {
                    RemoveObject(cable, change);
                }
            }
            foreach (var plate in mModel.Plates.Where(p => p.Nodes.Contains(from)).ToList())
            {
                plate.ReplaceNode(from, to);
                change.Modify(plate);
            }
            foreach (var spring in mModel.Springs.Where(s => s.Node == from).ToList())
            {
                spring.Node = to;
                change.Modify(spring);
            }
            RemoveObject(from, change);
        }

        /// <summary>
        /// Moves each selected node within <paramref name="maxDistance"/> of a selected area onto
        /// the area's plane (the nearest point of the plane).
        /// </summary>
        public Change SnapNodes(double maxDistance)
        {
            var areas = mModel.Areas.Where(a => a.IsSelected).ToList();
            if (!areas.Any())
            {
                return Refuse("Select the area to snap nodes to.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var node in SelectedNodes().ToList())
            {
                foreach (var area in areas)
                {
                    var plane = area.Plane;
                    double distance = plane.DistanceTo(node);
                    if (Math.Abs(distance) <= maxDistance && Math.Abs(distance) > 0)
                    {
                        node.MoveTo(plane.ClosestPoint(node));
                        change.Modify(node);
                        break;
                    }
                }
            }
            if (change.IsEmpty)
            {
                return Refuse($"No selected node is within {maxDistance} of the selected area.");
            }
            return Done(change);
        }
    }
}
