using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Licensing;
using IXRARIX.Data;
using IXRARIX.Design.Members;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Meshing;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Design data commands: design groups of members, design meshes of plates and connection
    /// groups. A design object is in one group (mesh) at most, and group names are unique. These
    /// edits leave the model and its results alone; only the unity checks become out of date.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// A change of the design data, which makes the unity checks out of date.
        /// </summary>
        private Change DesignChange(IEnumerable<BaseData> added, IEnumerable<BaseData> modified)
        {
            var change = new Change(ChangeType.Design) { DeleteUnityChecks = true };
            change.Add(added ?? Enumerable.Empty<BaseData>());
            change.Modify(modified ?? Enumerable.Empty<BaseData>());
            mDesign.ClearChecks();
            return Done(change);
        }

        /// <summary>
        /// The criteria new design parameters start from: which combination kinds the project
        /// has loads and results for, and the rebar sizes it uses.
        /// </summary>
        private DesignParameterCriteria DesignCriteria()
        {
            bool Has(IEnumerable<IResultParent> cases, params CombinationType[] types)
                => cases.OfType<FactoredCombination>().Any(c => types.Contains(c.CombinationType));
            var combinations = mLoadManager.FactoredCombinations.Where(c => c.IncludeInAnalysis).ToList();
            var analyzed = mResults.Select(r => r.Parent).ToList();
            var summary = new LoadCaseSummary(Has(analyzed, CombinationType.Strength), Has(analyzed, CombinationType.Allowable, CombinationType.AllowableAndDeflections),
                Has(combinations, CombinationType.Strength), Has(combinations, CombinationType.Allowable, CombinationType.AllowableAndDeflections));
            return new DesignParameterCriteria(summary, mCriteria.MetricRebarSizes);
        }

        #region Design groups

        /// <summary>
        /// Gives each group its template's name, parameters and members (which leave other groups).
        /// </summary>
        public Change ModifyDesignGroups(ModificationSet<DesignGroup> groups)
        {
            if (groups == null || groups.Count == 0)
                return Refuse("No design groups were given.");
            foreach (var pair in groups)
            {
                if (!mDesign.DesignGroups.Contains(pair.Original) || pair.Template == null)
                    return Refuse($"Design group {pair.Original?.Name} is not in the project.");
                if (pair.Template.Name != pair.Original.Name && !mDesign.ValidateMemberGroupName(pair.Template.Name))
                    return Refuse($"The design group name \"{pair.Template.Name}\" is blank or taken.");
            }
            foreach (var pair in groups)
            {
                var group = pair.Original;
                group.Name = pair.Template.Name;
                group.Parameters = pair.Template.Parameters;
                foreach (var member in group.Members.Except(pair.Template.Members).ToList())
                    group.Remove(member);
                var joining = pair.Template.Members.Except(group.Members).ToList();
                mDesign.RemoveFromGroups(joining);
                group.Add(joining);
            }
            return DesignChange(null, groups.Select(p => p.Original));
        }

        /// <summary>
        /// Gives each group a copy of the parameters (and so the design type) of <paramref name="copy"/>.
        /// </summary>
        public Change FormatPaintDesignGroups(DesignGroup copy, List<DesignGroup> groups)
        {
            var targets = groups?.Where(g => g != copy && mDesign.DesignGroups.Contains(g)).ToList() ?? new List<DesignGroup>();
            if (copy == null || targets.Count == 0)
                return Refuse("Select the design groups to paint.");
            foreach (var group in targets)
                group.Parameters = DesignGroup.CopyOf(copy.Parameters);
            return DesignChange(null, targets);
        }

        /// <summary>
        /// Takes the selected design members, plates and connections out of their groups; groups
        /// left empty are removed.
        /// </summary>
        public Change UnGroupSelected()
        {
            var members = SelectedDesignMembers().Where(m => mDesign.FindGroup(m) != null).ToList();
            var plates = SelectedDesignPlates().Where(p => mDesign.FindMesh(p) != null).ToList();
            var connections = SelectedConnections().Where(c => mDesign.FindGroup(c) != null).ToList();
            if (!members.Any() && !plates.Any() && !connections.Any())
                return Refuse("None of the selected objects is in a group.");
            var modified = members.Select(m => (BaseData)mDesign.FindGroup(m)).Concat(plates.Select(mDesign.FindMesh))
                .Concat(connections.Select(mDesign.FindGroup)).Distinct().ToList();
            mDesign.RemoveFromGroups(members);
            mDesign.RemoveFromMeshes(plates);
            mDesign.RemoveFromConnectionGroups(connections);
            var change = DesignChange(null, modified);
            foreach (var g in mDesign.DesignGroups.Where(g => g.Count == 0).ToList())
            {
                mDesign.RemoveGroup(g);
                change.Remove((BaseData)g);
            }
            foreach (var m in mDesign.DesignMeshes.Where(m => m.Count == 0).ToList())
            {
                mDesign.RemoveMesh(m);
                change.Remove((BaseData)m);
            }
            foreach (var g in mDesign.ConnectionGroups.Where(g => g.Count == 0).ToList())
            {
                mDesign.RemoveConnectionGroup(g);
                change.Remove((BaseData)g);
            }
            return change;
        }

        /// <summary>
        /// A new group of the members with default parameters of the design type.
        /// </summary>
        public Change AddGroup(string name, MemberDesignType type, IEnumerable<DesignMember> members)
        {
            var list = members?.Where(m => mDesign.DesignMembers.Contains(m)).ToList() ?? new List<DesignMember>();
            if (!mDesign.ValidateMemberGroupName(name))
                return Refuse($"The design group name \"{name}\" is blank or taken.");
            if (list.Count == 0)
                return Refuse("A design group needs members.");
            if (type == MemberDesignType.Unknown)
                return Refuse("Choose the design type of the group.");
            var group = new DesignGroup(name.Trim(), ParameterFactory.Create(DesignCriteria(), type), list);
            mDesign.AddGroup(group);
            return DesignChange(new[] { group }, null);
        }

        /// <summary>
        /// Puts each ungrouped design member in a group of its own, of the design type that fits
        /// it; members no design type fits stay ungrouped.
        /// </summary>
        public Change AddGroups()
        {
            var added = GroupUngroupedMembers();
            if (added.Count == 0)
                return Refuse("No ungrouped member has a design type that fits it.");
            return DesignChange(added, null);
        }

        /// <summary>
        /// The new groups of the ungrouped members that a design type fits: one for each member
        /// (AddGroups), or, for the automatic grouping of the pipeline (<paramref name="change"/>),
        /// a member joins the first group with members of its design type whose first member it is
        /// <see cref="AutoGroup.Alike"/> with (recorded in the change as modified when it is an
        /// earlier one), and gets a new group only when there is none.
        /// </summary>
        private List<DesignGroup> GroupUngroupedMembers(Change change = null)
        {
            var added = new List<DesignGroup>();
            var criteria = DesignCriteria();
            foreach (var member in mDesign.DesignMembers.Where(m => mDesign.FindGroup(m) == null).ToList())
            {
                var type = AutoGroup.BestType(member, LicenseeInformation.VAHasAdvanced, mCriteria.VerticalDirection);
                if (type == MemberDesignType.Unknown)
                    continue;
                var same = change != null ? mDesign.DesignGroups.FirstOrDefault(g => g.Count > 0 && g.DesignType == type && AutoGroup.Alike(g[0], member, mCriteria.VerticalDirection)) : null;
                if (same != null)
                {
                    same.Add(new[] { member });
                    if (!added.Contains(same))
                        change.Modify((BaseData)same);
                    continue;
                }
                var group = new DesignGroup(mDesign.NextMemberGroupName(), ParameterFactory.Create(criteria, type), new[] { member });
                mDesign.AddGroup(group);
                added.Add(group);
            }
            return added;
        }

        public Change AddToGroup(DesignGroup group, IEnumerable<DesignMember> toAdd)
        {
            if (group == null || !mDesign.DesignGroups.Contains(group))
                return Refuse("The design group is not in the project.");
            var list = toAdd?.Where(m => mDesign.DesignMembers.Contains(m) && !group.Contains(m)).ToList() ?? new List<DesignMember>();
            if (list.Count == 0)
                return Refuse("No new members were given for the group.");
            mDesign.RemoveFromGroups(list);
            group.Add(list);
            return DesignChange(null, new[] { group });
        }

        /// <summary>
        /// Gives each member the section its design chose; this changes the model.
        /// </summary>
        public Change SynchronizeDesignChanges()
        {
            var designed = mDesign.DesignMembers.Where(m => m.ToBeDesigned).ToList();
            if (designed.Count == 0)
                return Refuse("No designed section is waiting to be applied.");
            var change = new Change(ChangeType.Data);
            foreach (var dm in designed)
            {
                dm.Member.Section = mModel.UseSection(dm.DesignSection);
                dm.DesignSection = null;
                change.Modify(dm.Member);
                change.Modify(dm);
            }
            mModel.PruneSections();
            return Done(change);
        }

        #endregion

        #region Design meshes

        public Change ModifyDesignMeshes(ModificationSet<DesignMesh> meshes)
        {
            if (meshes == null || meshes.Count == 0)
                return Refuse("No design meshes were given.");
            foreach (var pair in meshes)
            {
                if (!mDesign.DesignMeshes.Contains(pair.Original) || pair.Template == null)
                    return Refuse($"Design mesh {pair.Original?.Name} is not in the project.");
                if (pair.Template.Name != pair.Original.Name && !mDesign.ValidatePlateMeshName(pair.Template.Name))
                    return Refuse($"The design mesh name \"{pair.Template.Name}\" is blank or taken.");
            }
            foreach (var pair in meshes)
            {
                var mesh = pair.Original;
                mesh.Name = pair.Template.Name;
                mesh.AssignParameterValues(pair.Template.Parameters);
                mesh.AreaID = pair.Template.AreaID;
                foreach (var plate in mesh.Plates.Except(pair.Template.Plates).ToList())
                    mesh.Remove(plate);
                var joining = pair.Template.Plates.Except(mesh.Plates).ToList();
                mDesign.RemoveFromMeshes(joining);
                mesh.Add(joining);
            }
            return DesignChange(null, meshes.Select(p => p.Original));
        }

        /// <summary>
        /// A new mesh of the plates (made from the area numbered <paramref name="areaID"/>, or by
        /// hand when null) with default slab parameters.
        /// </summary>
        public Change AddMesh(string name, IEnumerable<DesignPlate> plates, int? areaID)
        {
            var list = plates?.Where(p => mDesign.DesignPlates.Contains(p)).ToList() ?? new List<DesignPlate>();
            if (!mDesign.ValidatePlateMeshName(name))
                return Refuse($"The design mesh name \"{name}\" is blank or taken.");
            if (list.Count == 0)
                return Refuse("A design mesh needs plates.");
            var mesh = new DesignMesh(name.Trim(), new ConcreteSlabParameterBuilder(mCriteria.MetricRebarSizes), list, areaID);
            mDesign.AddMesh(mesh);
            return DesignChange(new[] { mesh }, null);
        }

        /// <summary>
        /// The automatic grouping of the pipeline: an ungrouped concrete plate joins the first design
        /// mesh with plates of its area (or of none) whose first plate shares its material, plane
        /// orientation and thickness (recorded in <paramref name="change"/> as modified when it is
        /// an earlier one), and gets a new mesh only when there is none. Returns the new meshes.
        /// </summary>
        private List<DesignMesh> MeshUngroupedPlates(Change change)
        {
            var added = new List<DesignMesh>();
            bool Alike(Plate a, Plate b) => a.Thickness == b.Thickness && a.Material.ShortName == b.Material.ShortName
                                            && Math.Abs(new Vector3D(a.Normal).Dot(b.Normal)) >= 1 - 1e-6;
            foreach (var plate in mDesign.DesignPlates.Where(p => mDesign.FindMesh(p) == null && p.Plate.Material?.IsConcrete() == true).ToList())
            {
                int? areaID = (plate.Plate as MeshedPlate)?.AreaID;
                var same = mDesign.DesignMeshes.FirstOrDefault(m => m.Count > 0 && m.AreaID == areaID && Alike(m[0].Plate, plate.Plate));
                if (same != null)
                {
                    same.Add(new[] { plate });
                    if (!added.Contains(same))
                        change.Modify((BaseData)same);
                    continue;
                }
                var mesh = new DesignMesh(mDesign.NextPlateMeshName(), new ConcreteSlabParameterBuilder(mCriteria.MetricRebarSizes), new[] { plate }, areaID);
                mDesign.AddMesh(mesh);
                added.Add(mesh);
            }
            return added;
        }

        public Change AddToMesh(DesignMesh mesh, IEnumerable<DesignPlate> toAdd)
        {
            if (mesh == null || !mDesign.DesignMeshes.Contains(mesh))
                return Refuse("The design mesh is not in the project.");
            var list = toAdd?.Where(p => mDesign.DesignPlates.Contains(p) && !mesh.Contains(p)).ToList() ?? new List<DesignPlate>();
            if (list.Count == 0)
                return Refuse("No new plates were given for the mesh.");
            mDesign.RemoveFromMeshes(list);
            mesh.Add(list);
            return DesignChange(null, new[] { mesh });
        }

        #endregion

        #region Connection groups

        public Change ModifyConnectionGroup(ModificationSet<ConnectionGroup> groups)
        {
            if (groups == null || groups.Count == 0)
                return Refuse("No connection groups were given.");
            foreach (var pair in groups)
            {
                if (!mDesign.ConnectionGroups.Contains(pair.Original) || pair.Template == null)
                    return Refuse($"Connection group {pair.Original?.Name} is not in the project.");
                if (pair.Template.Name != pair.Original.Name && !mDesign.ValidateConnectionGroupName(pair.Template.Name))
                    return Refuse($"The connection group name \"{pair.Template.Name}\" is blank or taken.");
            }
            foreach (var pair in groups)
            {
                var group = pair.Original;
                group.Name = pair.Template.Name;
                group.ConnectionType = pair.Template.ConnectionType;
                foreach (var connection in group.Elements.Except(pair.Template.Elements).ToList())
                    group.Remove(connection);
                var joining = pair.Template.Elements.Except(group.Elements).ToList();
                mDesign.RemoveFromConnectionGroups(joining);
                group.Add(joining);
            }
            return DesignChange(null, groups.Select(p => p.Original));
        }

        public Change AddConnectionGroup(string name, CxnType type, IEnumerable<Connection> connections)
        {
            var list = connections?.Where(c => mDesign.Connections.Contains(c)).ToList() ?? new List<Connection>();
            if (!mDesign.ValidateConnectionGroupName(name))
                return Refuse($"The connection group name \"{name}\" is blank or taken.");
            if (list.Count == 0)
                return Refuse("A connection group needs connections.");
            var group = new ConnectionGroup(name.Trim(), type, list);
            mDesign.AddConnectionGroup(group);
            return DesignChange(new[] { group }, null);
        }

        /// <summary>
        /// The automatic grouping of the pipeline: each ungrouped connection that can be checked as
        /// the type <see cref="AutoConnections.BestType"/> gives it joins the first connection group
        /// of that type (recorded in <paramref name="change"/> as modified when it is an earlier
        /// one), and gets a new group only when there is none. Returns the new groups.
        /// </summary>
        private List<ConnectionGroup> GroupUngroupedConnections(Change change)
        {
            var added = new List<ConnectionGroup>();
            foreach (var connection in mDesign.Connections.Where(c => mDesign.FindGroup(c) == null).ToList())
            {
                var type = AutoConnections.BestType(connection, mModel);
                if (ConnectionController.ValidateConnection(connection, type, mModel) != null)
                    continue;
                var same = mDesign.ConnectionGroups.FirstOrDefault(g => g.ConnectionType == type);
                if (same != null)
                {
                    same.Add(new[] { connection });
                    if (!added.Contains(same))
                        change.Modify((BaseData)same);
                    continue;
                }
                var group = new ConnectionGroup(mDesign.NextConnectionGroupName(), type, new[] { connection });
                mDesign.AddConnectionGroup(group);
                added.Add(group);
            }
            return added;
        }

        public Change AddToCxnGroup(ConnectionGroup group, IEnumerable<Connection> toAdd)
        {
            if (group == null || !mDesign.ConnectionGroups.Contains(group))
                return Refuse("The connection group is not in the project.");
            var list = toAdd?.Where(c => mDesign.Connections.Contains(c) && !group.Contains(c)).ToList() ?? new List<Connection>();
            if (list.Count == 0)
                return Refuse("No new connections were given for the group.");
            mDesign.RemoveFromConnectionGroups(list);
            group.Add(list);
            return DesignChange(null, new[] { group });
        }

        #endregion
    }
}
