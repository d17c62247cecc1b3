using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Defines a grouping of members that will be combined together when drawing the load diagram and creating drawings.
    /// </summary>
    public class MemberList
    {
        /// <summary>
        /// Wraps a single member in its stored direction, so Node1 and Node2 match the member's own
        /// nodes.
        /// </summary>
        public MemberList(Member m)
        {
            memberList = new List<Member>();
            isReversed = new List<bool>();
            memberList.Add(m);
            isReversed.Add(false);
        }

        /// <summary>
        /// Create a collection of members based on a user selection. Upon creation the user-selected group will be examined to
        /// see if all members are connected in a straight line.  If so then all members will be grouped together.  If not then
        /// only the first selected member forms the group.
        /// </summary>
        public MemberList()
        {
            memberList = new List<Member>();
            isReversed = new List<bool>();
            // Selection order is kept, so when no chain is found the fallback group is the first
            // member in model order that is selected.
            var selected = VA.Controller.Project.Model.Members.Where(m => m.IsSelected).ToList();

            if (selected.Any())
            {
                // More than seven members skips the reversal search, because trying every
                // direction means 2^n orderings (seven members already give 128); larger
                // selections chain only in their stored direction.
                var chain = selected.Count > 7 ? GetChain(selected) : GetReversedChain(selected);
                // A null chain means the selection does not form one open chain, and the group
                // falls back to a single member.
                if (chain != null)
                {
                    //the chain will have a memberlist and also a possibly reversed useage of the node.
                    foreach (var m in chain)
                    {
                        memberList.Add(m.Member);
                        isReversed.Add(m.Reversed);
                    }
                }
                else
                {
                    // The fallback keeps the member unreversed, so the list always has at least
                    // one entry when anything is selected.
                    memberList.Add(selected[0]);
                    isReversed.Add(false);
                }
            }
        }

        private static IEnumerable<RMember> GetChain(IEnumerable<Member> selected)
        {
            //doesn't consider reversed members.
            return ChainUtilities.GetOpenChain(selected.Select(c => new RMember(c, false)));
        }
        private static IEnumerable<RMember> GetReversedChain(IEnumerable<Member> selected)
        {
            //Member Reversal
            var reversalOptions = selected.Select(member => new[] { new RMember(member, false), new RMember(member, true) }.Enumerate()).CartesianProduct();
            var potentialChains = reversalOptions.Select(members => ChainUtilities.GetOpenChain(members));

            // The product is enumerated lazily, so the search stops at the first combination that
            // chains, and stored directions are tried before reversed ones.
            return potentialChains.FirstOrDefault(chain => chain != null);
        }

        /// <summary>
        /// Internal representation of a list of members, optionally reversed.
        /// </summary>
        private class RMember : ILine3D
        {
            private readonly Member mMember;
            private readonly bool mReversed;
            private ImmutableLine mLine;
            public Member Member => mMember;
            public bool Reversed => mReversed;

            public RMember(Member m, bool reversed)
            {
                mMember = m;
                mReversed = reversed;
                // A reversed member swaps its nodes, so chaining code sees the line running Node2
                // to Node1.
                mLine = reversed ? new ImmutableLine(m.Node2, m.Node1) : new ImmutableLine(m.Node1, m.Node2);
            }

            public IPoint3D StartPoint => mLine.StartPoint;

            public IPoint3D EndPoint => mLine.EndPoint;

            public double X => mLine.X;

            public double Y => mLine.Y;

            public double Z => mLine.Z;

            /// <summary>
            /// W is always zero, so this line carries no weight value.
            /// </summary>
            public double W => 0;

            public double Length => mLine.Length;
        }

        /// <summary>
        /// This list of members will only be consistent if the local y and z axes are the same
        /// for all of the members in the list.
        /// </summary>
        public bool HasConsistentLocalAxes
        {
            get
            {
                // Empty and single-member lists count as consistent because there is nothing to
                // compare.
                if (memberList.Count <= 1) return true;

                for (int i = 1; i < memberList.Count; i++)
                {
                    // A dot product of 1 means the unit axes point the same way; antiparallel axes
                    // give -1 and fail, even though the lines are parallel.
                    if (!DoubleUtility.Equals(memberList[0].LocalY.Dot(memberList[i].LocalY), 1.0)) return false;
                    if (!DoubleUtility.Equals(memberList[0].LocalZ.Dot(memberList[i].LocalZ), 1.0)) return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Name of the member list. For more than one member, returns the first and last member names separated by three dots
        /// </summary>
        public string Name
        {
            get
            {
                if (Members.Count==0) return "";
                if (Members.Count==1) return Members.First().Name;

                return Members.First().Name + "..." + Members.Last().Name;
            }
        }
        private List<Member> memberList;

        private List<bool> isReversed;
        public IReadOnlyList<Member> Members => memberList;

        /// <summary>
        /// There is a corresponding Node1 for every member that this list contains but if this membership list contains
        /// more than one member then the Node1 is loosely defined as Node 1 for the first member in the memberList
        /// </summary>
        public Node Node1
        {
            get
            {
                var member = memberList.FirstOrDefault();
                // Node1 is the chain's start, so a reversed first member gives its Node2.
                return member == null ? null : isReversed.First() ? member.Node2 : member.Node1;
            }
        }
        /// <summary>
        /// There is a corresponding Node2 for every member that this list contains but if this membership list contains
        /// more than one member then the Node2 is loosely defined as Node 2 for the last member in the memberList
        /// </summary>
        public Node Node2
        {
            get
            {
                var member = memberList.LastOrDefault();
                // Node2 is the chain's end, so a reversed last member gives its Node1.
                return member == null ? null : isReversed.Last() ? member.Node1 : member.Node2;
            }
        }

        /// <summary>
        /// Iterate through this list and accumulate all the lengths
        /// </summary>
        public double Length
        {
            get
            {
                // The total is the sum of member lengths, whatever their direction; 3 m plus 4.5 m
                // gives 7.5 m.
                return memberList.Sum(m => m.Length);
            }
        }

        /// <summary>
        /// An empty list reports Beam, so callers always get a framing type.
        /// </summary>
        public Framing FramingType => Members.Any() ? Members.First().FramingType : Framing.Beam;


        /// <summary>
        /// Tells whether the given member is used reversed within this list, in order to
        /// map contained member results back into their original directionality.
        /// </summary>
        public bool IsReversed(Member m)
        {
            // Matching is by name rather than reference, so an equal-named member from another
            // model instance still finds its index.
            int index = memberList.FindIndex(mm => mm.Name == m.Name);

            //if the member doesn't belong to the list then it is treated as not reversed,
            //which results in no transformation in the results.
            if (index < 0 || index >= isReversed.Count)
            {
                return false;
            }

            return isReversed[index];
        }

    }
}
