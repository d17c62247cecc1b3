using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Shapes;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Member commands.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// Adds a member from p1 to p2, using the nodes there or new ones. Refused when the points
        /// are one node or a member already joins the two nodes.
        /// </summary>
        public Change AddMember(IPoint3D p1, IPoint3D p2, bool connectCrossing)
        {
            var change = new Change(ChangeType.Data);
            string error = AddMember(p1, p2, connectCrossing, change);
            return error != null ? Refuse(error) : Done(change);
        }

        private string AddMember(IPoint3D p1, IPoint3D p2, bool connectCrossing, Change change)
        {
            if (p1 == null || p2 == null)
            {
                return "A member needs two points.";
            }
            if (p1.DistanceTo(p2) <= mCriteria.NodalTolerance)
            {
                return "A member cannot join a node to itself: its ends are at the same point.";
            }
            var existing1 = FindNode(p1);
            var existing2 = FindNode(p2);
            if (existing1 != null && existing2 != null
                && mModel.Members.Any(m => (m.Node1 == existing1 && m.Node2 == existing2) || (m.Node1 == existing2 && m.Node2 == existing1)))
            {
                return $"A member already joins nodes {existing1.Name} and {existing2.Name}.";
            }
            var member = NewMember(string.Empty, NodeAt(p1, null, change), NodeAt(p2, null, change));
            member.ConnectCrossings = connectCrossing;
            AddObject(member, change);
            return null;
        }

        /// <summary>
        /// Adds one member per pair of points (1-2, 3-4, …); pairs that would duplicate a member
        /// or join a node to itself are skipped.
        /// </summary>
        public Change AddMembers(IEnumerable<IPoint3D> members)
        {
            var points = members?.ToList() ?? new List<IPoint3D>();
            var change = new Change(ChangeType.Data);
            string lastError = null;
            for (int i = 0; i + 1 < points.Count; i += 2)
            {
                lastError = AddMember(points[i], points[i + 1], mModel.NextMemberTemplate.ConnectCrossings, change) ?? lastError;
            }
            if (!change.Added.OfType<Member>().Any())
            {
                return Refuse(lastError ?? "No members were given.");
            }
            return Done(change);
        }

        public Change ModifyMember(Member original, Member template)
        {
            return ModifyMembers(ModificationSet.Create(original, template));
        }

        /// <summary>
        /// Gives each member its template's values. Refused as a whole when a member would join
        /// a node to itself or take another member's name.
        /// </summary>
        public Change ModifyMembers(ModificationSet<Member> members)
        {
            if (members == null || members.Count == 0)
            {
                return Refuse("No members were given.");
            }
            foreach (var pair in members)
            {
                if (!mModel.Members.Contains(pair.Original))
                {
                    return Refuse($"Member {pair.Original?.Name} is not in the model.");
                }
                if (pair.Template.Node1 == pair.Template.Node2)
                {
                    return Refuse($"Member {pair.Original.Name} cannot join a node to itself.");
                }
                if (pair.Template.Name != pair.Original.Name && mModel.Members.Any(m => m != pair.Original && m.Name == pair.Template.Name))
                {
                    return Refuse($"A member named {pair.Template.Name} already exists.");
                }
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in members)
            {
                pair.Original.CopyFrom(pair.Template);
                change.Modify(pair.Original);
            }
            return Done(change);
        }

        /// <summary>
        /// Gives the members the section.
        /// </summary>
        public Change ModifyMembers(IEnumerable<Member> members, ISection newSection)
        {
            var list = members?.ToList() ?? new List<Member>();
            if (!list.Any() || newSection == null)
            {
                return Refuse("No members or no section were given.");
            }
            var change = new Change(ChangeType.Data);
            var section = mModel.UseSection(new MemberSection(newSection));
            foreach (var member in list)
            {
                member.Section = section;
                change.Modify(member);
            }
            mModel.PruneSections();
            return Done(change);
        }

        /// <summary>
        /// Swaps each member's ends, which reverses its local x axis.
        /// </summary>
        public Change ReverseLocalAxes(IEnumerable<Member> members)
        {
            var list = members?.ToList() ?? new List<Member>();
            if (!list.Any())
            {
                return Refuse("No members were given.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var member in list)
            {
                member.ReverseLocalAxes();
                change.Modify(member);
            }
            return Done(change);
        }

        /// <summary>
        /// Every member using the section takes the template's section instead.
        /// </summary>
        public Change ModifyMemberSection(MemberSection original, MemberSection template)
        {
            var users = mModel.Members.Where(m => m.Section == original).ToList();
            if (original == null || template == null || !users.Any())
            {
                return Refuse($"No member uses section {original?.SectionName}.");
            }
            return ModifyMembers(users, template);
        }

        /// <summary>
        /// Cuts the member at the points (taken in order from Node1, each at an existing node or
        /// a new one): the member keeps the first piece and each further piece is a copy of it.
        /// The end releases stay at the member's own ends.
        /// </summary>
        private void SplitMember(Member member, IEnumerable<IPoint3D> points, Change change)
        {
            var nodes = points.OrderBy(p => member.RatioFromStart(p, true))
                .Select(p => NodeAt(p, null, change))
                .Where(n => n != member.Node1 && n != member.Node2).Distinct().ToList();
            if (nodes.Count == 0)
            {
                return;
            }
            var template = new Member(member);
            nodes.Add(member.Node2);
            member.Node2 = nodes[0];
            member.Releases = template.Releases & EndOneReleases;
            change.Modify(member);
            for (int i = 1; i < nodes.Count; i++)
            {
                var piece = new Member(template) { ID = 0, Name = string.Empty };
                piece.Node1 = nodes[i - 1];
                piece.Node2 = nodes[i];
                piece.Releases = i == nodes.Count - 1 ? template.Releases & ~EndOneReleases : EndReleases.None;
                AddObject(piece, change);
            }
        }

        private const EndReleases EndOneReleases = EndReleases.Fx1 | EndReleases.Fy1 | EndReleases.Fz1 | EndReleases.Mx1 | EndReleases.My1 | EndReleases.Mz1;

        /// <summary>
        /// Splits the splitter's members into equal parts, at a distance or at the nodes on them.
        /// </summary>
        public Change SplitMembers(MemberSplitter splitter)
        {
            string error = splitter == null ? "Select the members to split." : splitter.IsValid();
            if (error != null)
            {
                return Refuse(error);
            }
            var change = new Change(ChangeType.Data);
            foreach (var member in splitter.Members.Where(m => mModel.Members.Contains(m)).ToList())
            {
                SplitMember(member, splitter.Ratios(member, mModel.Nodes).Select(r => (IPoint3D)member.PointAtRatio(r)), change);
            }
            return change.IsEmpty ? Refuse("No member was split.") : Done(change);
        }

        /// <summary>
        /// Moves one end of each member to where the extender puts it: by a length, or to where
        /// its line meets the boundary member. An end node used by nothing else moves; otherwise
        /// the member is joined to the node at the new point.
        /// </summary>
        public Change ExtendMembers(MemberExtender extender)
        {
            if (extender == null || !extender.OriginalMembers.Any())
            {
                return Refuse("Select the members to extend.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var member in extender.OriginalMembers.Where(m => mModel.Members.Contains(m)))
            {
                var point = extender.NewEndPoint(member);
                bool end2 = extender.MovesEnd(member);
                var moving = end2 ? member.Node2 : member.Node1;
                var fixedNode = end2 ? member.Node1 : member.Node2;
                if (point == null || fixedNode.IsClose(point, mCriteria.NodalTolerance) || moving.IsClose(point, mCriteria.NodalTolerance))
                {
                    continue;
                }
                if (FindNode(point) == null && !IsUsedByOthers(moving, member))
                {
                    moving.MoveTo(point);
                    change.Modify(moving);
                }
                else if (end2)
                {
                    member.Node2 = NodeAt(point, null, change);
                }
                else
                {
                    member.Node1 = NodeAt(point, null, change);
                }
                change.Modify(member);
            }
            return change.IsEmpty ? Refuse("No member could be extended: their lines do not meet the boundary.") : Done(change);
        }

        /// <summary>
        /// True when an element other than the member (or a load) uses the node.
        /// </summary>
        private bool IsUsedByOthers(Node node, BaseData except)
        {
            return mModel.Members.Any(m => m != except && (m.Node1 == node || m.Node2 == node))
                || mModel.Cables.Any(c => c != except && (c.Node1 == node || c.Node2 == node))
                || mModel.Plates.Any(p => p != except && p.UsesNode(node))
                || mModel.Springs.Any(s => s.Node == node)
                || mLoadManager.Loads.Any(l => l.AssociatedData == node);
        }

        /// <summary>
        /// Cuts each selected member where another member crosses it (within the nodal tolerance),
        /// and that member too.
        /// </summary>
        public Change TrimMembers()
        {
            var selected = mModel.Members.Where(m => m.IsSelected).ToList();
            if (!selected.Any())
            {
                return Refuse("Select the members to trim.");
            }
            var cuts = new Dictionary<Member, List<IPoint3D>>();
            foreach (var a in selected)
            {
                foreach (var b in mModel.Members.Where(m => m != a && (!m.IsSelected || selected.IndexOf(m) > selected.IndexOf(a))))
                {
                    var point = Crossing(a, b, mCriteria.NodalTolerance);
                    if (point == null)
                        continue;
                    foreach (var m in new[] { a, b })
                    {
                        if (!cuts.TryGetValue(m, out var list))
                            cuts[m] = list = new List<IPoint3D>();
                        list.Add(point);
                    }
                }
            }
            var change = new Change(ChangeType.Data);
            foreach (var cut in cuts)
            {
                SplitMember(cut.Key, cut.Value, change);
            }
            return change.IsEmpty ? Refuse("No member crosses the selected members.") : Done(change);
        }

        /// <summary>
        /// Where the two members cross (their closest points within the tolerance), or null when
        /// they do not, or only meet at a shared end.
        /// </summary>
        private static Point3D Crossing(Member a, Member b, double tolerance)
        {
            var u = new Vector3D(a.Node2, a.Node1);
            var v = new Vector3D(b.Node2, b.Node1);
            var w = new Vector3D(a.Node1, b.Node1);
            double uu = u.Dot(u), uv = u.Dot(v), vv = v.Dot(v), uw = u.Dot(w), vw = v.Dot(w);
            double den = uu * vv - uv * uv;
            if (den <= 1e-12 * uu * vv)
            {
                return null;
            }
            double s = (uv * vw - vv * uw) / den, t = (uu * vw - uv * uw) / den;
            if (s < 0 || s > 1 || t < 0 || t > 1)
            {
                return null;
            }
            var p = a.PointAtRatio(s);
            var q = b.PointAtRatio(t);
            bool interior = (s * a.Length > tolerance && (1 - s) * a.Length > tolerance) || (t * b.Length > tolerance && (1 - t) * b.Length > tolerance);
            return interior && p.DistanceTo(q) <= tolerance ? p : null;
        }

        /// <summary>
        /// Joins a straight chain of members into its first member, which then spans the chain;
        /// the other members go, and so do the inner nodes that nothing else uses.
        /// </summary>
        public Change CombineMembers(MemberCombiner combiner)
        {
            string error = combiner == null ? "Select at least two members to combine." : combiner.IsValid();
            if (error != null)
            {
                return Refuse(error);
            }
            var chain = combiner.ChainNodes();
            var keep = combiner.Members[0];
            bool reversed = chain.IndexOf(keep.Node1) > chain.IndexOf(keep.Node2);
            var change = new Change(ChangeType.Data);
            foreach (var other in combiner.Members.Skip(1))
            {
                RemoveObject(other, change);
            }
            keep.Node1 = reversed ? chain[chain.Count - 1] : chain[0];
            keep.Node2 = reversed ? chain[0] : chain[chain.Count - 1];
            change.Modify(keep);
            foreach (var node in chain.Skip(1).Take(chain.Count - 2).Where(n => !IsUsedByOthers(n, null)))
            {
                RemoveObject(node, change);
            }
            return Done(change);
        }

        /// <summary>
        /// Gives each of the painter's members the chosen properties of its source member.
        /// </summary>
        public Change FormatPaintMembers(UIMemberPainter painter)
        {
            var targets = painter?.Members?.Where(m => m != painter.Source && mModel.Members.Contains(m)).ToList();
            if (painter?.Source == null || targets == null || !targets.Any())
            {
                return Refuse("Choose the members to paint.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var member in targets)
            {
                member.CopyFrom(painter.Paint(member));
                if (member.Section != null)
                {
                    member.Section = mModel.UseSection(member.Section);
                }
                change.Modify(member);
            }
            mModel.PruneSections();
            return Done(change);
        }
    }
}
