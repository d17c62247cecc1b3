/*
 * Orders the members of a moving load case into one chain running from one end node to the other,
 * and gathers the influence line result cases for those members in chain order. The constructor
 * does all the work once. It counts how often each node is used, checks that the members form a
 * single open chain, then walks the chain from an end node. During the walk it records, for each
 * member, whether the chain enters it at Node2. The read-only properties then give the chain's
 * ends, name, total length and framing, and the reversal flags let callers read each member's
 * results in the chain's direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.Core.Utility;

using Ab3d.DirectX.Controls;
using System.Windows.Media.Media3D;
using System.Windows;
using WW.Cad.Drawing;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;
using Microsoft.CodeAnalysis.CSharp;

namespace IXRARIX.VisualAnalysis
{
    public class InfluenceDiagramInformation
    {
        /// <summary>
        /// Members in walk order from the starting end node; empty when the constructor returns
        /// early.
        /// </summary>
        private List<Member> memberList;
        /// <summary>
        /// Runs parallel to memberList: entry i is true when the walk passes through member i from
        /// its Node2 to its Node1.
        /// </summary>
        private List<bool> isReversed;
        /// <summary>
        /// Influence line result cases of the chained members, grouped member by member in chain
        /// order.
        /// </summary>
        private List<ResultCase> resultCases;


        public InfluenceDiagramInformation(string movingLoadCase)
        {
            memberList = new List<Member>();
            isReversed = new List<bool>();
            resultCases = new List<ResultCase>();
            // With no visible result case or no parent there is nothing to resolve, so all three
            // lists stay empty and Name returns an empty string.
            if (VAResultFilter.Filter.VisibleResultCase == null || VAResultFilter.Filter.VisibleResultCase.Parent == null)
                return;
            List<Member> memberCollection = new List<Member>();
            // A null name falls back to the parent of the visible result case. A name that matches
            // no moving load case leaves the collection empty, which ends the constructor below.
            if (movingLoadCase == null)
                movingLoadCase = VAResultFilter.Filter.VisibleResultCase.Parent.Name;
            MovingLoadCase mlc = VA.Controller.Project.LoadManager.MovingLoadCases.FirstOrDefault(mc => mc.Name == movingLoadCase);

            if (mlc != null)
            {
                foreach (Member m in mlc.MovingLoadMembers)
                {
                    memberCollection.Add(m);
                }
            }

            /// case no member
            if (memberCollection.Count < 1)
                return;

            // build node collection, with count. if node is hanging edge, count = 1;
            List<NodeInfo> nodeList = new List<NodeInfo>();
            foreach (Member m in memberCollection)
            {
                if (nodeList.Where(ni => ni.node == m.Node1).Count() == 0)
                {
                    NodeInfo newNode;
                    newNode.node = m.Node1;
                    newNode.count = 1;
                    nodeList.Add(newNode);
                }
                else
                {
                    // NodeInfo is a struct, so First returns a copy. The entry is removed,
                    // incremented and added back to store the new count, which also moves it to
                    // the end of the list.
                    NodeInfo node = nodeList.First(ni => ni.node == m.Node1);
                    nodeList.Remove(node);
                    node.count++;
                    nodeList.Add(node);
                }

                if (nodeList.Where(ni => ni.node == m.Node2).Count() == 0)
                {
                    NodeInfo newNode;
                    newNode.node = m.Node2;
                    newNode.count = 1;
                    nodeList.Add(newNode);
                }
                else
                {
                    NodeInfo node = nodeList.First(ni => ni.node == m.Node2);
                    nodeList.Remove(node);
                    node.count++;
                    nodeList.Add(node);
                }
            }

            // nodes with count == 1 are hanging edges
            int endNodeCount = 0;
            int interiorNodeCount = 0;
            bool abnormal = false;
            // Collects the nodes used by only one member; the walk starts from the first of them.
            List<Node> edgeNodes = new List<Node>();
            foreach (NodeInfo ni in nodeList)
            {
                if (ni.count == 1)
                {
                    endNodeCount++;
                    edgeNodes.Add(ni.node);
                }
                else if (ni.count == 2)
                    interiorNodeCount++;
                else
                    abnormal = true;
            }

            // A simple open chain of n members has exactly two end nodes used once and n - 1
            // interior nodes used twice. Example: three members A-B, B-C and C-D give A and D a
            // count of 1 and B and C a count of 2. Any branch or second chain fails this test, and
            // only the first member is then kept, as not reversed. A closed loop apart from the
            // chain passes it; the walk below stops at the chain's far end and leaves the loop out.
            if (endNodeCount != 2 || interiorNodeCount != memberCollection.Count - 1 || abnormal)
            {        
                // This path returns before the results loop, so resultCases stays empty and
                // ResultPoints is 0.
                memberList.Add(memberCollection[0]);
                isReversed.Add(false);
                return;
            }
            else
            {
                // Holds the node the next member must share; it becomes the far end of each member
                // taken.
                Node currentNode = null;
                foreach (Member m in memberCollection)
                {
                    if (m.Node1 == edgeNodes[0] || m.Node2 == edgeNodes[0])
                    {
                        memberList.Add(m);
                        // Removing inside the foreach works only because the break follows at
                        // once; going on with the enumeration after the list changed would throw.
                        memberCollection.Remove(m);
                        if (m.Node1 == edgeNodes[0])
                        {
                            currentNode = m.Node2;
                            isReversed.Add(false);
                        }
                        else
                        {
                            currentNode = m.Node1;
                            // The member touches the start node at its Node2, so the walk runs
                            // through it backwards.
                            isReversed.Add(true);
                        }
                        break;
                    }
                }
                while (memberCollection.Count > 0)
                {
                    int remaining = memberCollection.Count;
                    // Each pass takes at most one member: the first one found that shares
                    // currentNode. For the chain A-B, C-B, C-D walked from A, the member C-B is
                    // entered at its Node2 B, so it is marked reversed and currentNode becomes C;
                    // C-D then follows as not reversed.
                    foreach (Member m in memberCollection)
                    {
                        if (m.Node1 == currentNode)
                        {
                            memberList.Add(m);
                            isReversed.Add(false);
                            memberCollection.Remove(m);
                            currentNode = m.Node2;
                            break;
                        }
                        else if (m.Node2 == currentNode)
                        {
                            memberList.Add(m);
                            isReversed.Add(true);
                            memberCollection.Remove(m);
                            currentNode = m.Node1;
                            break;
                        }
                    }
                    // Stop when no remaining member touches the current node.
                    if (memberCollection.Count == remaining)
                        break;
                }


                // get results
                foreach (Member m in memberList)
                {
                    // Result cases are matched to members by name, not by reference, and only
                    // InfluenceLineResultCase entries are taken.
                    IEnumerable<ResultCase> results = VA.Controller.Project.Results.Where(rc => rc is InfluenceLineResultCase && ((InfluenceLineResultCase)rc).Member.Name == m.Name);
                    resultCases.AddRange(results.ToList());
                }

            }
        }

        public List<Member> Members
        {
            get
            {
                return memberList;
            }
        }

        public int ResultPoints
        {
            get
            {
                // Counts result cases over all members together, not per member.
                return resultCases.Count();
            }
        }

        public List<ResultCase> ResultCases(Member m)
        {
            // The cast holds because the constructor adds only influence line result cases;
            // matching is again by member name.
            return resultCases.Where(rc => ((InfluenceLineResultCase)rc).Member.Name == m.Name).ToList();
        }

        public List<ResultCase> AllResultCases
        {
            get
            {
                return resultCases;
            }
        }

        public string Name
        {
            get
            {
                // A chain from B1 through B3, for example, is named "B1...B3".
                if (memberList.Count == 1)
                    return memberList[0].Name;
                else if (memberList.Count > 1)
                    return memberList[0].Name + "..." + memberList[memberList.Count - 1].Name;
                else
                    return "";
            }
        }

        public Node Node1
        {
            get
            {
                // The chain's start is the node the walk began from, which is Node2 of the first
                // member when that member is reversed.
                if (memberList.Count >= 1)
                    return isReversed[0] ? memberList[0].Node2 : memberList[0].Node1;
                else
                    return null;
            }
        }

        public Node Node2
        {
            get
            {
                // This returns the far end of the last member, taking its reversal into account.
                if (memberList.Count >= 1)
                    return isReversed[memberList.Count - 1] ? memberList[memberList.Count - 1].Node1 : memberList[memberList.Count - 1].Node2;
                else
                    return null;
            }
        }

        public double Length
        {
            get
            {
                // Sum of the member lengths, so 0 when the list is empty.
                double length = 0;
                foreach (Member m in memberList)
                {
                    length += m.Length;
                }
                return length;
            }
        }

        public Core.Engineering.Framing FramingType
        {
            get
            {
                // An empty list reports Beam.
                if (memberList.Count > 0)
                    return memberList[0].FramingType;
                else
                    return Core.Engineering.Framing.Beam;
            }
        }

        public bool IsReversed(Member m)
        {
            // Lookup is by name; a member not in the chain gives false.
            int index = memberList.FindIndex(mm => mm.Name == m.Name);
            return (index >= 0 && index < isReversed.Count && isReversed[index]);
        }

        public bool HasConsistentLocalAxes
        {
            get
            {
                if (memberList.Count <= 1) return true;

                // Each member's local Y and Z axes are compared with the first member's. A dot
                // product equal to 1 within DoubleUtility tolerance means the same direction when
                // the axes are unit vectors. The reversal flags are not applied here, so a member
                // laid the other way gives -1 and fails.
                for (var i = 1; i < memberList.Count; i++)
                {
                    if (!DoubleUtility.Equals(memberList[0].LocalY.Dot(memberList[i].LocalY), 1)) return false;
                    if (!DoubleUtility.Equals(memberList[0].LocalZ.Dot(memberList[i].LocalZ), 1)) return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Usage count for one node, used to tell the chain's end nodes from its interior nodes.
        /// </summary>
        private struct NodeInfo 
        {
            public Node node;
            public int count;
        }
    }
}
