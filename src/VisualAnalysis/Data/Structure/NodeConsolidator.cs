/*
 * Finds groups of nodes and area vertices that lie within a distance of each other and works out
 * where each group would be merged, for display as an editable property object. The constructor
 * and every property setter recompute a text summary through GetSummary, which calls
 * CalculateCloseGroups; that fills mGroups, and ConsolidationPoint places each group by the
 * current Method. Groups are built in two passes: first node pairs within range, then vertices,
 * which join a node group if any of its nodes is in range or else pair with later vertices.
 * EnumConverter and Visible decide which choices and fields the property grid shows, based on
 * whether nodes, vertices or exactly one group are present.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using IXRARIX.Data;
using IXRARIX.Core.Geometry;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>Tool used to find duplicate nodes and vertices</summary>
    public class NodeConsolidator : UIObject, INotifyPropertyChanged
    {

        #region Constructors

        /// <summary>Constructor</summary>
        /// <param name="nodes">the nodes to possibly consolidate</param>
        /// <param name="tolerance">the tolerance for calculating if two nodes are the same</param>
        /// <param name="vertices">The vertices to possibly consolidate</param>
        public NodeConsolidator(IEnumerable<Node> nodes, double tolerance, IEnumerable<Vertex> vertices)
        {
            mSummaryText = "";
            mConsolidateVertices = true;
            mConsolidateNodes = true;
            // The node and vertex counts decide the wording used in all messages, for example
            // "nodes/vertices" when both are present.
            if (nodes.Count() > 0 && vertices.Count() > 0)
            {
                itemNames = "nodes/vertices";
            }
            else if (vertices.Count() > 0)
            {
                itemNames = "vertices";
            }
            else
            {
                itemNames = "nodes";
            }
            mNodes = nodes;
            mDistance = tolerance;
            mVertices = vertices;

            mConsolidationMethod = ConsolidationMethod.CenterOfGroup;
            // The selection mode starts as SelectedNodes only when more than one node is selected;
            // selected vertices alone never switch it on, so with one or no selected node all
            // nodes and all vertices are checked.
            if (nodes.Count(n => n.IsSelected) > 1)
            {
                mSelectionMethod = NodeSelectionMethod.SelectedNodes;
                mSelectedNodes = nodes.Where(n => n.IsSelected).ToList();
                // Where returns a deferred query, so the selected vertices are re-read from
                // IsSelected each time this sequence is enumerated, unlike the node list, which is
                // fixed here by ToList.
                mSelectedVertices = vertices.Where(v => v.IsSelected);
            }
            else
            {
                mSelectionMethod = NodeSelectionMethod.AllNodes;
                mSelectedNodes = nodes.ToList();
                mSelectedVertices = vertices;
            }

            // The summary must be built after every field above is set, because it runs the full
            // grouping with the current tolerance, selection and method.
            mSummaryText = GetSummary();
        }
        #endregion

        #region Public Properties

        [DisplayName("Selection Type")]
        [Description("The node/vertex selection method used.")]
        [Category("Consolidate Nodes/Vertices")]
        public NodeSelectionMethod SelectionMethod
        {
            get { return mSelectionMethod; }
            set
            {
                if (value != mSelectionMethod)
                {
                    mSelectionMethod = value;
                    // Switching to AllNodes resets both selections to everything; switching to
                    // SelectedNodes leaves the current lists as they are until SetSelectedNodes or
                    // SetSelectedVertices is called.
                    if (mSelectionMethod == NodeSelectionMethod.AllNodes)
                    {
                        mSelectedNodes = mNodes.ToList();
                        mSelectedVertices = mVertices;
                    }

                    mSummaryText = GetSummary();
                    OnPropertyChanged("SelectionMethod");
                }
            }
        }

        [Description("The location of the consolidated node.")]
        [Category("Consolidate Nodes/Vertices")]
        [DisplayName("Consolidation Method")]
        public ConsolidationMethod Method
        {
            get { return mConsolidationMethod; }
            set
            {
                if (value != mConsolidationMethod)
                {
                    mConsolidationMethod = value;
                    // User-specified placement is seeded only when there is exactly one close
                    // group, so the X, Y and Z fields start at that group's center rather than at
                    // whatever they held before.
                    if (value == ConsolidationMethod.UserSpecified && CalculateCloseGroups().Count() == 1)
                    {
                        // ConsolidationPoint switches on Method, so the mode is briefly set to
                        // CenterOfGroup to get the group's average position and then set back to
                        // UserSpecified.
                        mConsolidationMethod = ConsolidationMethod.CenterOfGroup;
                        IPoint3D p = ConsolidationPoint(CalculateCloseGroups()[0].Item1, CalculateCloseGroups()[0].Item2);
                        mUserX = p.X;
                        mUserY = p.Y;
                        mUserZ = p.Z;
                        mConsolidationMethod = ConsolidationMethod.UserSpecified;
                    }
                }
                // These two calls sit outside the change check, so the summary is rebuilt and the
                // change event raised even when the same value is assigned again.
                mSummaryText = GetSummary();
                OnPropertyChanged("Method");
            }
        }


        [Category("Consolidate Nodes/Vertices")]
        [DisplayName("X Coordinate")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("Specify X coordinate of the consolidated node.")]
        public double UserX
        {
            get { return mUserX; }
            set
            {
                if (mUserX != value)
                {
                    mUserX = value;
                    mSummaryText = GetSummary();
                    OnPropertyChanged("UserX");
                }
            }
        }

        [Category("Consolidate Nodes/Vertices")]
        [Description("Specify Y coordinate of the consolidated node.")]
        [DisplayName("Y Coordinate")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double UserY
        {
            get { return mUserY; }
            set
            {
                if (mUserY != value)
                {
                    mUserY = value;
                    mSummaryText = GetSummary();
                    OnPropertyChanged("UserY");
                }
            }
        }


        [Description("Specify Z coordinate of the consolidated node.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("Z Coordinate")]
        [Category("Consolidate Nodes/Vertices")]
        public double UserZ
        {
            get { return mUserZ; }
            set
            {
                if (mUserZ != value)
                {
                    mUserZ = value;
                    mSummaryText = GetSummary();
                    OnPropertyChanged("UserZ");
                }
            }
        }

        [Category("Consolidate Nodes/Vertices")]
        [DisplayName("Consolidate Nodes?")]
        [BooleanText("Yes", "No")]
        [Description("Should area vertices be consolidated with the nodes?")]
        public bool ConsolidateNodes
        {
            get { return mConsolidateNodes; }
            set
            {
                if (mConsolidateNodes != value)
                {
                    mConsolidateNodes = value;
                    mSummaryText = GetSummary();
                    OnPropertyChanged("ConsolidateNodes");
                }
            }
        }

        [Description("Should area vertices be consolidated with the nodes?")]
        [Category("Consolidate Nodes/Vertices")]
        [DisplayName("Consolidate Vertices?")]
        [BooleanText("Yes", "No")]
        public bool ConsolidateVertices
        {
            get { return mConsolidateVertices; }
            set
            {
                if (mConsolidateVertices != value)
                {
                    mConsolidateVertices = value;
                    mSummaryText = GetSummary();
                    OnPropertyChanged("ConsolidateVertices");
                }
            }
        }

        [DisplayName("Node Count")]
        [Description("The number of nodes being checked for consolidation.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Consolidate Nodes/Vertices")]
        public int NodeCount
        {
            // Counts the current selection, not all nodes, so it drops after SetSelectedNodes
            // filters the list.
            get { return mSelectedNodes.Count(); }
        }

        [Description("The number of vertices being checked for consolidation.")]
        [Category("Consolidate Nodes/Vertices")]
        [DisplayName("Vertex Count")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public int VertexCount
        {
            get { return mSelectedVertices.Count(); }
        }

        [Browsable(false)]
        public string ConsolidationSummary
        {
            get { return mSummaryText; }
            set { mSummaryText = value; }
        }

        public void SetSelectedNodes(IEnumerable<Node> nodes)
        {
            // Keeps only nodes already held by this tool, in the order given; others are skipped
            // without error, and no change event is raised.
            List<Node> selectedNodes = new List<Node>();
            //check to see if the passed in nodes are valid, then add them to the selection
            foreach (Node n in nodes)
            {
                if (mNodes.Contains(n)) selectedNodes.Add(n);
            }
            mSelectedNodes = selectedNodes;
            mSummaryText = GetSummary();
        }

        public void SetSelectedVertices(IEnumerable<Vertex> nodes)
        { 
            // Same filtering as SetSelectedNodes, applied to vertices: only vertices known to the
            // tool are kept, then the summary is rebuilt.
            List<Vertex> selectedVertices = new List<Vertex>();
            //check to see if the passed in nodes are valid, then add them to the selection
            foreach (Vertex n in nodes)
            {
                if (mVertices.Contains(n)) selectedVertices.Add(n);
            }
            mSelectedVertices = selectedVertices;
            mSummaryText = GetSummary();
        }


        [DisplayName("Within Distance:")]
        [Category("Consolidate Nodes/Vertices")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("If nodes/vertices are this close to each other they will be consolidated.")]
        public double Tolerance
        {
            get { return mDistance; }
            set
            {
                if (mDistance != value)
                {
                    mDistance = value;
                    mSummaryText = GetSummary();
                    OnPropertyChanged("Tolerance");
                }
            }
        }

        [Browsable(false)]
        public IEnumerable<IPoint3D> Nodes
        {
            get { return mNodes; }
        }

        [Browsable(false)]
        public IEnumerable<Node> SelectedNodes
        {
            get { return mSelectedNodes; }
        }

        [Browsable(false)]
        public IEnumerable<IPoint3D> Vertices 
        { 
            get { return mVertices; }
        }

        [Browsable(false)]
        public IEnumerable<Vertex> SelectedVertices 
        { 
            get { return mSelectedVertices; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns an error message, or null when the tool can run. At least two selected nodes or
        /// two selected vertices are needed, and the distance must be positive.
        /// </summary>
        public string IsValid(IReadOnlyVAProject theProject)
        {
            if (mSelectedNodes.Count() < 2 && mSelectedVertices.Count() < 2) return "Not enough selected "+itemNames+" to consolidate.";
            if (mDistance <= 0) return "Invalid close distance.";
            return null;
        }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            // Returns the display-text to value map for the dropdown, chosen by which kinds of
            // item exist so that the wording matches; with no nodes and no vertices it falls
            // through to null.
            if (propertyName == "SelectionMethod")
            {
                //only nodes
                if (mNodes.Count() > 0 && mVertices.Count() < 1)
                {
                    return mSelectionMethodMap;
                }
                //nodes and vertices                
                if (mNodes.Count() > 0 && mVertices.Count() > 0)
                {
                    return mBothSelectionMethodMap;
                }
                //only vertices
                if (mNodes.Count() < 1 && mVertices.Count() > 0)
                {
                    return mVertexSelectionMethodMap;
                }
            }
            else if (propertyName == "Method")
            {
                // "User Specified" is offered only when the current settings give exactly one
                // close group, because a single typed position cannot serve several separate
                // groups.
                if (CalculateCloseGroups().Count != 1)
                {
                    return mConsolidationMethodMap;
                }
                else
                {
                    return mUserConsolidationMethodMap;
                }
            }
            return null;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Hides options that cannot apply: node and vertex switches and counts appear only
            // when there are items of that kind, and the X, Y and Z fields only in user-specified
            // mode.
            if (propertyName == "ConsolidateVertices")
            {
                return mVertices.Count() > 0;
            }
            if (propertyName == "ConsolidateNodes")
            {
                return mNodes.Count() > 0;
            }
            if (propertyName == "NodeCount")
            {
                return mNodes.Count() > 0;
            }
            if (propertyName == "VertexCount")
            {
                return mVertices.Count() > 0;
            }
            if (propertyName == "UserX")
            {
                return mConsolidationMethod == ConsolidationMethod.UserSpecified;
            }
            if (propertyName == "UserY")
            {
                return mConsolidationMethod == ConsolidationMethod.UserSpecified;
            }
            if (propertyName == "UserZ")
            {
                return mConsolidationMethod == ConsolidationMethod.UserSpecified;
            }
            return base.Visible(propertyName, categoryName);
        }

        #endregion
        #region Private Methods

        /// <summary>Build a string that describes what this tool will do.</summary>
        private string GetSummary()
        {
            // Stops early with a short message instead of grouping when neither selection has two
            // items to pair.
            if (mSelectedNodes.Count() < 2 && mSelectedVertices.Count() < 2) return "Not enough " + itemNames + " are selected.";

            List<Tuple<List<Node>, List<Vertex>, IPoint3D>> closeGroups = CalculateCloseGroups();

            string result = "";
            if (closeGroups.Count() == 0)
            {
                result = "No close " + itemNames + ".  Try increasing the 'within' distance.";
            }
            else if (closeGroups.Count() == 1)
            {
                result = "One close group present:";
            }
            else
            {
                // For example, three groups give "3 close groups are present:", followed by one
                // line per group.
                result = closeGroups.Count().ToString() + " close groups are present:";
            }

            foreach (Tuple<List<Node>, List<Vertex>, IPoint3D> g in closeGroups)
            {
                string val = "";
                // Builds "(" plus the node names and then the vertex names, separated by ", "; the
                // first name opens the bracket.
                foreach (Node n in g.Item1)
                {
                    if (val.Length < 1) val = "(";
                    else val += ", ";
                    val += n.Name;
                }
                foreach (Vertex v in g.Item2)
                {
                    if (val.Length < 1) val = "(";
                    else val += ", ";
                    val += v.Name;
                }

                // With LineLength 30, a longer list is cut to 27 characters and "..." is added,
                // giving 30 characters before the closing bracket.
                if (val.Length > LineLength)
                {
                    val = val.Substring(0, LineLength - 3);
                    val += "...";
                }
                 
                // A line is added only when at least one name was written, so a group whose items
                // have empty names adds nothing.
                if (val.Length > 2)
                {
                    IPoint3D p = g.Item3;
                    val += ")";
                    // A group of N1 and N2 gives a line such as "(N1, N2) -> " followed by the
                    // printed target point.
                    val = val + " -> " + p.Print(-1, false, false);
                    result = result + "\n" + val;
                }
            }

            return result;
        }

        [Browsable(false)]
        public List<Tuple<List<Node>, List<Vertex>, IPoint3D>> CloseGroups
        {
            get
            {
                // The cache is filled only when empty; in practice it is already current, since
                // every setter and SetSelected call rebuilds the summary, which recomputes the
                // groups.
                if (mGroups == null) CalculateCloseGroups();
                return mGroups;
            }
        }

        //group all the close nodes together
        private List<Tuple<List<Node>, List<Vertex>, IPoint3D>> CalculateCloseGroups()
        {
            // Distances are compared squared so no square root is needed; a tolerance of 0.5 gives
            // 0.25, and points (0,0,0) and (0.3,0.4,0) are exactly 0.25 apart squared, which
            // counts as in range because the test uses <=.
            double rangeSquared = mDistance * mDistance;

            // mGroups is replaced at the start and again at the end with the finished groups; the
            // empty list set here is what CloseGroups would see if the calculation threw part way.
            mGroups = new List<Tuple<List<Node>, List<Vertex>, IPoint3D>>();
            List<Tuple<List<Node>, List<Vertex>, IPoint3D>> rawGroups = new List<Tuple<List<Node>, List<Vertex>, IPoint3D>>();

            List<Tuple<List<Node>, List<Vertex>, IPoint3D>> finalGroups;

            //first, add in the full groups
            //outer loop:
            if (mSelectedNodes.Count() > 0 && mConsolidateNodes)
            {
                // Each unordered pair of selected nodes is tested once; the outer index stops one
                // short because the last node has no later partner.
                for (int i = 0; i < mSelectedNodes.Count() - 1; i++)
                {
                    //inner
                    Node ni = mSelectedNodes[i];
                    for (int j = i + 1; j < mSelectedNodes.Count(); j++)
                    {
                        Node nj = mSelectedNodes[j];
                        //calc and test distance squared
                        if (ni.DistanceSquaredTo(nj) <= rangeSquared)
                        {
                            // A group is found through ni or nj, and groups holding either are
                            // merged, so chains join up. With A near B and B near C, i = A creates
                            // {A, B}, and then i = B finds that group and adds C.
                            var matches = rawGroups.Where(l => l.Item1.Contains(ni) || l.Item1.Contains(nj)).ToList();
                            if (matches.Count > 0)
                            {
                                var group = Merge(rawGroups, matches);
                                if (!group.Item1.Contains(ni))
                                {
                                    group.Item1.Add(ni);
                                }
                                if (!group.Item1.Contains(nj))
                                {
                                    group.Item1.Add(nj);
                                }
                            }
                            else
                            {
                                List<Node> g = new List<Node>();
                                List<Vertex> v = new List<Vertex>();
                                g.Add(ni);
                                g.Add(nj);
                                // The point stored in a raw group is only a placeholder; the real
                                // position is worked out once all members are known.
                                rawGroups.Add(new Tuple<List<Node>, List<Vertex>, IPoint3D>(g,v , new Point3D()));
                            }
                        }
                    }
                }
            }
            //do the same thing for the vertices (links)
            if (mSelectedVertices.Count() > 0 && mConsolidateVertices)
            {
                // Unlike the node loop, this runs to the last vertex, since even the last one must
                // still be tested against the node groups.
                for (int i = 0; i < mSelectedVertices.Count(); i++)
                {
                    //inner
                    Vertex vi = mSelectedVertices.ElementAt(i);
                    bool isAdded = false;
                    //checks to see if the vertex is in range of a node, if so, adds the vertex to that node's existing group
                    foreach (var l in rawGroups)
                    {
                        foreach (var n in l.Item1)
                        {
                            if (vi.DistanceSquaredTo(n) <= rangeSquared)
                            {
                                l.Item2.Add(vi);
                                isAdded = true;
                                break;
                            }
                        }
                        if (isAdded) break;
                    }
                    //if the vertex wasnt added, check to see if its close to another vertex.
                    if (!isAdded)
                    {
                        // Vertex-to-vertex tests run only for vertices not placed with nodes, and
                        // only against later vertices. A later vertex that is near an earlier one
                        // can still be added here even if it would itself join a node group in its
                        // own turn.
                        for (int j = i + 1; j < mSelectedVertices.Count(); j++)
                        {
                            Vertex vj = mSelectedVertices.ElementAt(j);
                            //calc and test distance squared
                            if (vi.DistanceSquaredTo(vj) <= rangeSquared)
                            {
                                // Vertex groups are looked up through vi or vj in the same way as
                                // node groups, and groups holding either are merged. This includes
                                // groups that started from nodes.
                                var matches = rawGroups.Where(l => l.Item2.Contains(vi) || l.Item2.Contains(vj)).ToList();
                                if (matches.Count > 0)
                                {
                                    var group = Merge(rawGroups, matches);
                                    if (!group.Item2.Contains(vi))
                                    {
                                        group.Item2.Add(vi);
                                    }
                                    if (!group.Item2.Contains(vj))
                                    {
                                        group.Item2.Add(vj);
                                    }
                                }
                                else
                                {
                                    List<Node> n = new List<Node>();
                                    List<Vertex> v = new List<Vertex>();
                                    v.Add(vi);
                                    v.Add(vj);
                                    rawGroups.Add(new Tuple<List<Node>, List<Vertex>, IPoint3D>(n, v, new Point3D()));
                                }
                            }
                        }
                    }
                }
            }

            // Each raw group gets its position now that its members are final; groups for which
            // ConsolidationPoint returns null are dropped.
            finalGroups = new List<Tuple<List<Node>, List<Vertex>, IPoint3D>>();
            //after the full groups, calculate the connection location
            foreach (var v in rawGroups)
            {
                IPoint3D p = ConsolidationPoint(v.Item1, v.Item2);
                if (p != null)
                {
                    Tuple<List<Node>, List<Vertex>, IPoint3D> t = new Tuple<List<Node>, List<Vertex>, IPoint3D>(v.Item1, v.Item2, p);
                    finalGroups.Add(t);
                }
            }
            mGroups = finalGroups;
            return finalGroups;
        }

        /// <summary>
        /// Moves the nodes and vertices of the other matching groups into the first one, takes
        /// the others out of rawGroups and returns the first.
        /// </summary>
        private static Tuple<List<Node>, List<Vertex>, IPoint3D> Merge(List<Tuple<List<Node>, List<Vertex>, IPoint3D>> rawGroups, List<Tuple<List<Node>, List<Vertex>, IPoint3D>> matches)
        {
            // The first match keeps its identity and collects the members of the rest, which are
            // removed from rawGroups so that no item ends up in two groups.
            var group = matches[0];
            for (int k = 1; k < matches.Count; k++)
            {
                group.Item1.AddRange(matches[k].Item1);
                group.Item2.AddRange(matches[k].Item2);
                rawGroups.Remove(matches[k]);
            }
            return group;
        }

        //gets the connection point for the given nodes and vertices
        private IPoint3D ConsolidationPoint(List<Node> group, List<Vertex> vgroup)
        {
            // Null lists or fewer than two items in total give null, which the caller uses to
            // leave such a group out.
            Debugging.AssertCondition(group != null && vgroup != null && group.Count() + vgroup.Count() > 1, "Bad group in consolidatepoint");
            if (group == null || vgroup == null || group.Count() + vgroup.Count() < 2) return null;
            IPoint3D res = null;

            switch (Method)
            {
                // Averages nodes and vertices alike: nodes (0,0,0) and (2,0,0) with a vertex at
                // (1,3,0) give (1,1,0).
                case ConsolidationMethod.CenterOfGroup:
                    double x = 0;
                    double y = 0;
                    double z = 0;

                    foreach (var n in group)
                    {
                        x += n.X;
                        y += n.Y;
                        z += n.Z;
                    }
                    foreach (var v in vgroup)
                    {
                        x += v.X;
                        y += v.Y;
                        z += v.Z;
                    }
                    x /= group.Count()+vgroup.Count();
                    y /= group.Count()+vgroup.Count();
                    z /= group.Count()+vgroup.Count();
                    res = new Point3D(x, y, z);
                    break;
                case ConsolidationMethod.ClosestToOrigin:
                    {
                        // Picks the member with the smallest squared distance from the origin;
                        // with the strict < the first such member wins a tie, and nodes are
                        // checked before vertices. The result is that member itself, not a copy of
                        // its position.
                        double d = double.MaxValue;

                        foreach (var n in group)
                        {
                            double sq = n.X * n.X + n.Y * n.Y + n.Z * n.Z;
                            if (sq < d)
                            {
                                d = sq;
                                res = n;
                            }
                        }
                        foreach (var v in vgroup)
                        {
                            double sq = v.X * v.X + v.Y * v.Y + v.Z * v.Z;
                            if (sq < d)
                            {
                                d = sq;
                                res = v;
                            }
                        }
                        break;
                    }
                case ConsolidationMethod.UserSpecified:
                    // Uses the typed coordinates for any group, so it is only meaningful when
                    // there is a single group, which is the only case in which EnumConverter
                    // offers this choice.
                    res = new Point3D(mUserX, mUserY, mUserZ);
                    break;
            }


            return res;
        }

        #endregion

        #region Fields

        /// <summary>
        /// The full item sets given to the constructor; selections are always filtered against
        /// these.
        /// </summary>
        private IEnumerable<Node> mNodes;
        private IEnumerable<Vertex> mVertices;
        private double mDistance;
        private double mUserX;
        private double mUserY;
        private double mUserZ;
        private NodeSelectionMethod mSelectionMethod;
        private ConsolidationMethod mConsolidationMethod;
        /// <summary>
        /// A concrete list, because the grouping loop reads nodes by index; vertices are read with
        /// ElementAt instead.
        /// </summary>
        private List<Node> mSelectedNodes;
        private IEnumerable<Vertex> mSelectedVertices;
        private string mSummaryText;
        private bool mConsolidateVertices;
        private bool mConsolidateNodes;
        /// <summary>
        /// The latest grouping result, overwritten by every CalculateCloseGroups call.
        /// </summary>
        private List<Tuple<List<Node>, List<Vertex>, IPoint3D>> mGroups = null;
        /// <summary>
        /// Static, so the value is shared by every instance and holds whatever the most recently
        /// built tool set.
        /// </summary>
        private static string itemNames = "nodes";

        //Add text needing to be converted to this dictionary and pass it along.
        public static Dictionary<string, Enum> mSelectionMethodMap = new Dictionary<string, Enum>()
        {
               {"All nodes.", NodeSelectionMethod.AllNodes},
               {"Selected nodes.", NodeSelectionMethod.SelectedNodes}
        };

        /// <summary>
        /// Same enum values as the node map, with vertex wording, for when there are vertices but
        /// no nodes.
        /// </summary>
        public static Dictionary<string, Enum> mVertexSelectionMethodMap = new Dictionary<string, Enum>()
        {
               {"All vertices.", NodeSelectionMethod.AllNodes},
               {"Selected vertices.", NodeSelectionMethod.SelectedNodes}
        };

        public static Dictionary<string, Enum> mBothSelectionMethodMap = new Dictionary<string, Enum>()
        {
               {"All nodes/vertices.", NodeSelectionMethod.AllNodes},
               {"Selected nodes/vertices.", NodeSelectionMethod.SelectedNodes}
        };
        //Add text needing to be converted to this dictionary and pass it along.
        public static Dictionary<string, Enum> mConsolidationMethodMap = new Dictionary<string, Enum>()
        {
               {"Center of Group", ConsolidationMethod.CenterOfGroup},
               {"Node Nearest Origin", ConsolidationMethod.ClosestToOrigin}
        };

        /// <summary>
        /// Extends the standard map with UserSpecified; EnumConverter returns it only when exactly
        /// one close group exists.
        /// </summary>
        public static Dictionary<string, Enum> mUserConsolidationMethodMap = new Dictionary<string, Enum>()
        {
               {"Center of Group", ConsolidationMethod.CenterOfGroup},
               {"Node Nearest Origin", ConsolidationMethod.ClosestToOrigin},
               {"User Specified", ConsolidationMethod.UserSpecified}
        };

        #endregion

        #region Classes, Enums

        ///<summary>Defines group selection based upon selected or all nodes selected</summary>
        public enum NodeSelectionMethod
        {
            /// <summary>
            /// The names say nodes, but the same values also select vertices.
            /// </summary>
            AllNodes = 0,
            SelectedNodes = 1
        }

        public enum ConsolidationMethod
        {
            CenterOfGroup = 0,
            ClosestToOrigin = 1,
            UserSpecified = 2
        }
        /// <summary>
        /// Maximum length of the name list in a summary line before it is cut and "..." is added.
        /// </summary>
        public static int LineLength = 30;
        #endregion
    }
}
