using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The selection: which objects are selected (each object's IsSelected) and the commands the
    /// controller's ChangeSelection, UnselectAll and InvertSelection run.
    /// </summary>
    public partial class VAProject
    {
        #region Model objects

        /// <summary>
        /// Every object of the model, kind by kind.
        /// </summary>
        private IEnumerable<StructureObject> AllModelObjects()
        {
            return mModel.Nodes.Cast<StructureObject>()
                .Concat(mModel.Members)
                .Concat(mModel.Cables)
                .Concat(mModel.Plates)
                .Concat(mModel.Springs)
                .Concat(mModel.Foundations)
                .Concat(mModel.Vertices)
                .Concat(mModel.Areas)
                .Concat(mModel.AreaSides);
        }

        #endregion

        #region Queries

        public IEnumerable<BaseData> SelectedItems() => AllSelectableObjects.Where(o => o.IsSelected);

        public IEnumerable<Node> SelectedNodes() => mModel.Nodes.Where(n => n.IsSelected);

        public IEnumerable<StructureObject> SelectedModelObjects() => AllModelObjects().Where(o => o.IsSelected);

        public IEnumerable<Load> SelectedLoads() => mLoadManager.Loads.Where(l => l.IsSelected);

        /// <summary>
        /// The selected objects that have results: the model objects that the analysis reports on.
        /// </summary>
        public IEnumerable<BaseData> SelectedResultObjects()
        {
            return mModel.Nodes.Cast<BaseData>()
                .Concat(mModel.Members)
                .Concat(mModel.Cables)
                .Concat(mModel.Plates)
                .Concat(mModel.Springs)
                .Concat(mModel.AreaSides)
                .Where(o => o.IsSelected);
        }

        /// <summary>
        /// The selected objects that can be designed: members, plates and connections.
        /// </summary>
        public IEnumerable<BaseData> SelectedDesignObjects()
        {
            return SelectedDesignMembers().Cast<BaseData>()
                .Concat(SelectedDesignPlates())
                .Concat(SelectedConnections());
        }

        public IEnumerable<DesignMember> SelectedDesignMembers(bool includeGrouped = true)
        {
            var members = mDesign.DesignMembers.Where(dm => dm.Member.IsSelected);
            return includeGrouped ? members : members.Where(dm => !mDesign.DesignGroups.Any(g => g.Contains(dm)));
        }

        public IEnumerable<DesignPlate> SelectedDesignPlates(bool includeGrouped = true)
        {
            var plates = mDesign.DesignPlates.Where(dp => dp.Plate.IsSelected);
            return includeGrouped ? plates : plates.Where(dp => !mDesign.DesignMeshes.Any(m => m.Contains(dp)));
        }

        public IEnumerable<Connection> SelectedConnections(bool includeGrouped = true)
        {
            var connections = mDesign.Connections.Where(c => c.IsSelected);
            return includeGrouped ? connections : connections.Where(c => !mDesign.ConnectionGroups.Any(g => g.Contains(c)));
        }

        public bool AreAnyDesignTypesSelected() => SelectedDesignObjects().Any();

        /// <summary>
        /// True when the selected nodes and vertices, and the nodes of the selected members,
        /// cables and plates, give at least three points not on one line, and all of them lie in
        /// the plane of the first three such points.
        /// </summary>
        public bool SelectedItemsAreInAPlane()
        {
            var points = new List<IPoint3D>();
            points.AddRange(SelectedNodes());
            points.AddRange(mModel.Vertices.Where(v => v.IsSelected));
            foreach (var member in mModel.Members.Where(m => m.IsSelected))
            {
                points.Add(member.Node1);
                points.Add(member.Node2);
            }
            foreach (var cable in mModel.Cables.Where(c => c.IsSelected))
            {
                points.Add(cable.Node1);
                points.Add(cable.Node2);
            }
            foreach (var plate in mModel.Plates.Where(p => p.IsSelected))
            {
                points.AddRange(plate.Nodes);
            }
            if (points.Count < 3)
            {
                return false;
            }

            // The plane's normal from the first point and the two points that span the most area.
            var origin = points[0];
            Vector3D normal = null;
            double best = 0;
            for (int i = 1; i < points.Count && normal == null; i++)
            {
                var a = Difference(points[i], origin);
                for (int j = i + 1; j < points.Count; j++)
                {
                    var n = Cross(a, Difference(points[j], origin));
                    double length = Length(n);
                    if (length > best)
                    {
                        best = length;
                        if (length > 1e-9 * (1 + Length(a) * Length(Difference(points[j], origin))))
                        {
                            normal = n;
                            break;
                        }
                    }
                }
            }
            if (normal == null)
            {
                return false;
            }
            double nl = Length(normal);
            double tolerance = mCriteria.NodalTolerance;
            return points.All(p => System.Math.Abs(Dot(Difference(p, origin), normal)) / nl <= tolerance);
        }

        private static Vector3D Difference(IPoint3D a, IPoint3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        private static Vector3D Cross(Vector3D a, Vector3D b) => new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        private static double Dot(Vector3D a, Vector3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        private static double Length(Vector3D a) => System.Math.Sqrt(Dot(a, a));

        #endregion

        #region Commands

        /// <summary>
        /// Changes the selection: with toggle each item flips; otherwise with add the items join
        /// the selection; otherwise they become the whole selection. When the user asks for group
        /// selection (mSelectGroup), a member brings the members of its design groups, a plate the
        /// plates of its design meshes and a connection the connections of its groups.
        /// </summary>
        public Change ChangeSelection(IEnumerable<BaseData> items, bool toggle, bool add)
        {
            var targets = items.Where(i => i != null).Distinct().ToList();
            if (mSelectGroup != null && targets.Count > 0 && mSelectGroup())
            {
                targets = WithGroups(targets).Distinct().ToList();
            }

            var change = new Change(ChangeType.Selection);
            if (toggle)
            {
                foreach (var item in targets)
                {
                    if (item.PrivateProjectSelect(BaseData.SelectAction.Toggle))
                        change.Modify(item);
                }
                return change;
            }

            if (!add)
            {
                var keep = new HashSet<BaseData>(targets);
                foreach (var item in AllSelectableObjects.Where(o => o.IsSelected && !keep.Contains(o)).ToList())
                {
                    if (item.PrivateProjectSelect(BaseData.SelectAction.Unset))
                        change.Modify(item);
                }
            }
            foreach (var item in targets)
            {
                if (item.PrivateProjectSelect(BaseData.SelectAction.Set))
                    change.Modify(item);
            }
            return change;
        }

        /// <summary>
        /// The items and the other members of their design groups, meshes and connection groups.
        /// </summary>
        private IEnumerable<BaseData> WithGroups(IEnumerable<BaseData> items)
        {
            foreach (var item in items)
            {
                yield return item;
                switch (item)
                {
                    case Member member:
                        foreach (var group in mDesign.DesignGroups.Where(g => g.Any(dm => dm.Member == member)))
                            foreach (var dm in group)
                                yield return dm.Member;
                        break;
                    case Plate plate:
                        foreach (var mesh in mDesign.DesignMeshes.Where(m => m.Any(dp => dp.Plate == plate)))
                            foreach (var dp in mesh)
                                yield return dp.Plate;
                        break;
                    case Connection connection:
                        foreach (var group in mDesign.ConnectionGroups.Where(g => g.Contains(connection)))
                            foreach (var c in group)
                                yield return c;
                        break;
                }
            }
        }

        public Change UnselectAll()
        {
            var change = new Change(ChangeType.Selection);
            foreach (var item in AllSelectableObjects.Where(o => o.IsSelected).ToList())
            {
                if (item.PrivateProjectSelect(BaseData.SelectAction.Unset))
                    change.Modify(item);
            }
            return change;
        }

        public Change InvertSelection()
        {
            var change = new Change(ChangeType.Selection);
            foreach (var item in AllSelectableObjects.ToList())
            {
                if (item.PrivateProjectSelect(BaseData.SelectAction.Toggle))
                    change.Modify(item);
            }
            return change;
        }

        /// <summary>
        /// Unselects the objects (they are about to leave the project).
        /// </summary>
        private static void Unselect(IEnumerable<BaseData> items)
        {
            foreach (var item in items)
            {
                item.PrivateProjectSelect(BaseData.SelectAction.Unset);
            }
        }

        #endregion
    }
}
