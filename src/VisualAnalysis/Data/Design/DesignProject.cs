using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// The design data of a project (see <see cref="IReadOnlyDesignProject"/>). The project keeps
    /// it in step with the model through <see cref="Synchronize"/>, and edits its groups through
    /// the Add/Remove/Replace methods. A group holds the design objects themselves, and a project
    /// file names them.
    /// </summary>
    public class DesignProject : IReadOnlyDesignProject
    {
        private const int Version = 2;

        private const string MemberGroupPrefix = "DG";
        private const string PlateMeshPrefix = "DM";
        private const string ConnectionGroupPrefix = "CG";

        private readonly List<DesignMember> mMembers = new List<DesignMember>();
        private readonly List<DesignPlate> mPlates = new List<DesignPlate>();
        private readonly List<Connection> mConnections = new List<Connection>();
        private readonly List<DesignGroup> mGroups = new List<DesignGroup>();
        private readonly List<DesignMesh> mMeshes = new List<DesignMesh>();
        private readonly List<ConnectionGroup> mConnectionGroups = new List<ConnectionGroup>();

        private readonly Dictionary<Member, DesignMember> mMemberMap = new Dictionary<Member, DesignMember>();
        private readonly Dictionary<Plate, DesignPlate> mPlateMap = new Dictionary<Plate, DesignPlate>();

        public DesignProject()
        {
        }

        /// <summary>
        /// Reads what Write wrote, for the model's members and plates.
        /// </summary>
        public DesignProject(BinaryReader stream, VAModel model) : this(stream, model.Members, model.Plates, null)
        {
        }

        /// <summary>
        /// Reads what Write wrote, for the given members and plates.
        /// </summary>
        public DesignProject(BinaryReader stream, IEnumerable<Member> members, IEnumerable<Plate> plates, IReadReference project)
        {
            Synchronize(members, plates, null);
            int version = ReadFile.CheckVersion(stream, "Design", Version);
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
                mGroups.Add(new DesignGroup(stream, name => mMembers.FirstOrDefault(m => m.Name == name), project));
            count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
                mMeshes.Add(new DesignMesh(stream, name => mPlates.FirstOrDefault(p => p.Name == name)));
            count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
                mConnectionGroups.Add(new ConnectionGroup(stream, name => mConnections.FirstOrDefault(c => c.Name == name)));
            if (version >= 2)
            {
                count = stream.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string name = stream.ReadString();
                    var section = new MemberSection(stream);
                    var member = mMembers.FirstOrDefault(m => m.Name == name);
                    if (member != null)
                        member.DesignSection = section;
                }
            }
            ReadFile.DoubleCheckVersion(stream, version);
        }

        /// <summary>
        /// Writes the groups, meshes and connection groups, and the sections chosen by a design and
        /// not yet applied (so that they survive saving and undo). The design members, plates and
        /// connections follow from the model; the unity checks are not saved.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            stream.Write(mGroups.Count);
            foreach (var group in mGroups)
                group.Write(stream);
            stream.Write(mMeshes.Count);
            foreach (var mesh in mMeshes)
                mesh.Write(stream);
            stream.Write(mConnectionGroups.Count);
            foreach (var group in mConnectionGroups)
                group.Write(stream);
            var pending = mMembers.Where(m => m.DesignSection != null).ToList();
            stream.Write(pending.Count);
            foreach (var member in pending)
            {
                stream.Write(member.Name);
                member.DesignSection.Write(stream);
            }
            stream.Write(Version);
        }

        public IReadOnlyList<DesignMember> DesignMembers => mMembers;

        public IReadOnlyList<DesignPlate> DesignPlates => mPlates;

        public IReadOnlyList<Connection> Connections => mConnections;

        public IReadOnlyList<DesignGroup> DesignGroups => mGroups;

        public IReadOnlyList<DesignMesh> DesignMeshes => mMeshes;

        public IReadOnlyList<ConnectionGroup> ConnectionGroups => mConnectionGroups;

        #region Model

        /// <summary>
        /// Brings the design objects in step with the model: a design member for every member, a
        /// design plate for every plate and a connection for each end of every member, each named
        /// after its model object. Those of objects no longer in the model leave their groups; a
        /// change, when given, records what was added, renamed and removed.
        /// </summary>
        public void Synchronize(IEnumerable<Member> members, IEnumerable<Plate> plates, Change change)
        {
            var memberSet = new HashSet<Member>(members);
            foreach (var gone in mMembers.Where(dm => !memberSet.Contains(dm.Member)).ToList())
            {
                mMembers.Remove(gone);
                mMemberMap.Remove(gone.Member);
                foreach (var group in mGroups)
                    group.Remove(gone);
                change?.Remove(gone);
                foreach (var connection in mConnections.Where(c => c.Member == gone.Member).ToList())
                {
                    mConnections.Remove(connection);
                    foreach (var group in mConnectionGroups)
                        group.Remove(connection);
                    change?.Remove(connection);
                }
            }
            foreach (var member in memberSet)
            {
                if (mMemberMap.TryGetValue(member, out DesignMember existing))
                {
                    if (existing.Name != member.Name)
                    {
                        existing.Name = member.Name;
                        foreach (var connection in mConnections.Where(c => c.Member == member))
                            connection.Name = Connection.NameOf(member, connection.MemberEnd);
                        change?.Modify(existing);
                    }
                    continue;
                }
                var designMember = new DesignMember(member);
                mMembers.Add(designMember);
                mMemberMap.Add(member, designMember);
                change?.Add(designMember);
                for (int end = 1; end <= 2; end++)
                {
                    var connection = new Connection(member, end);
                    mConnections.Add(connection);
                    change?.Add(connection);
                }
            }

            var plateSet = new HashSet<Plate>(plates);
            foreach (var gone in mPlates.Where(dp => !plateSet.Contains(dp.Plate)).ToList())
            {
                mPlates.Remove(gone);
                mPlateMap.Remove(gone.Plate);
                foreach (var mesh in mMeshes)
                    mesh.Remove(gone);
                change?.Remove(gone);
            }
            foreach (var plate in plateSet)
            {
                if (mPlateMap.TryGetValue(plate, out DesignPlate existing))
                {
                    if (existing.Name != plate.Name)
                    {
                        existing.Name = plate.Name;
                        change?.Modify(existing);
                    }
                    continue;
                }
                var designPlate = new DesignPlate(plate);
                mPlates.Add(designPlate);
                mPlateMap.Add(plate, designPlate);
                change?.Add(designPlate);
            }
        }

        /// <summary>
        /// Drops every unity check, as a change to the model or the loads makes them stale.
        /// </summary>
        public void ClearChecks()
        {
            foreach (var member in mMembers)
                member.Check = null;
            foreach (var plate in mPlates)
                plate.Check = null;
            foreach (var connection in mConnections)
                connection.Check = null;
        }

        #endregion

        #region Queries

        public DesignMember FindDesignMember(Member member) => member != null && mMemberMap.TryGetValue(member, out DesignMember dm) ? dm : null;

        public DesignPlate FindDesignPlate(Plate plate) => plate != null && mPlateMap.TryGetValue(plate, out DesignPlate dp) ? dp : null;

        public DesignGroup FindGroup(Member member) => FindGroup(FindDesignMember(member));

        public DesignGroup FindGroup(DesignMember member) => member == null ? null : mGroups.FirstOrDefault(g => g.Contains(member));

        public ConnectionGroup FindGroup(Connection connection) => connection == null ? null : mConnectionGroups.FirstOrDefault(g => g.Contains(connection));

        public DesignMesh FindMesh(DesignPlate plate) => plate == null ? null : mMeshes.FirstOrDefault(m => m.Contains(plate));

        public DesignMesh FindMesh(Plate plate) => FindMesh(FindDesignPlate(plate));

        public bool HaveMemberChecks => mMembers.Any(m => m.Check != null);

        public bool HavePlateChecks => mPlates.Any(p => p.Check != null);

        public bool HaveUngroupedMembers => mMembers.Any(m => FindGroup(m) == null);

        public bool HaveUngroupedPlates => mPlates.Any(p => FindMesh(p) == null);

        public bool ValidateMemberGroupName(string name) => ValidName(name, mGroups);

        public bool ValidatePlateMeshName(string name) => ValidName(name, mMeshes);

        public bool ValidateConnectionGroupName(string name) => ValidName(name, mConnectionGroups);

        public string NextMemberGroupName() => NextName(MemberGroupPrefix, mGroups);

        public string NextPlateMeshName() => NextName(PlateMeshPrefix, mMeshes);

        public string NextConnectionGroupName() => NextName(ConnectionGroupPrefix, mConnectionGroups);

        private static bool ValidName(string name, IEnumerable<BaseData> existing)
            => !string.IsNullOrWhiteSpace(name) && existing.All(e => !string.Equals(e.Name, name.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The prefix with the first number above those the existing names carry.
        /// </summary>
        private static string NextName(string prefix, IEnumerable<BaseData> existing)
        {
            int highest = 0;
            foreach (var item in existing)
            {
                if (item.Name != null && item.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(item.Name.Substring(prefix.Length), out int number))
                    highest = Math.Max(highest, number);
            }
            return prefix + (highest + 1);
        }

        #endregion

        #region Edits

        /// <summary>
        /// Adds a group; its members leave any other group first, as a member is in one group at
        /// most.
        /// </summary>
        public void AddGroup(DesignGroup group)
        {
            RemoveFromGroups(group);
            mGroups.Add(group);
        }

        public bool RemoveGroup(DesignGroup group) => mGroups.Remove(group);

        /// <summary>
        /// Puts the edited copy in the place of the group.
        /// </summary>
        public void ReplaceGroup(DesignGroup original, DesignGroup replacement)
        {
            Replace(mGroups, original, replacement, (DesignGroup g, DesignMember m) => g.Remove(m));
        }

        /// <summary>
        /// Takes the members out of whatever group holds them.
        /// </summary>
        public void RemoveFromGroups(IEnumerable<DesignMember> members)
        {
            RemoveFrom(mGroups, members, (g, m) => g.Remove(m));
        }

        public void AddMesh(DesignMesh mesh)
        {
            RemoveFromMeshes(mesh);
            mMeshes.Add(mesh);
        }

        public bool RemoveMesh(DesignMesh mesh) => mMeshes.Remove(mesh);

        public void ReplaceMesh(DesignMesh original, DesignMesh replacement)
        {
            Replace(mMeshes, original, replacement, (DesignMesh m, DesignPlate p) => m.Remove(p));
        }

        public void RemoveFromMeshes(IEnumerable<DesignPlate> plates)
        {
            RemoveFrom(mMeshes, plates, (m, p) => m.Remove(p));
        }

        public void AddConnectionGroup(ConnectionGroup group)
        {
            RemoveFromConnectionGroups(group);
            mConnectionGroups.Add(group);
        }

        public bool RemoveConnectionGroup(ConnectionGroup group) => mConnectionGroups.Remove(group);

        public void ReplaceConnectionGroup(ConnectionGroup original, ConnectionGroup replacement)
        {
            Replace(mConnectionGroups, original, replacement, (ConnectionGroup g, Connection c) => g.Remove(c));
        }

        public void RemoveFromConnectionGroups(IEnumerable<Connection> connections)
        {
            RemoveFrom(mConnectionGroups, connections, (g, c) => g.Remove(c));
        }

        /// <summary>
        /// Puts the replacement in the place of the original, and takes its items out of the
        /// other groups, as an item is in one group at most.
        /// </summary>
        private static void Replace<TGroup, TItem>(List<TGroup> groups, TGroup original, TGroup replacement, Func<TGroup, TItem, bool> remove)
            where TGroup : class, IEnumerable<TItem>
        {
            int index = groups.IndexOf(original);
            if (index < 0)
                return;
            groups[index] = replacement;
            foreach (var group in groups.Where(g => g != replacement))
                foreach (var item in replacement)
                    remove(group, item);
        }

        private static void RemoveFrom<TGroup, TItem>(List<TGroup> groups, IEnumerable<TItem> items, Func<TGroup, TItem, bool> remove)
        {
            foreach (var item in items.ToList())
                foreach (var group in groups)
                    remove(group, item);
        }

        #endregion
    }
}
