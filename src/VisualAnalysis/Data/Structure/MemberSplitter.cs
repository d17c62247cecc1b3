/*
 * Holds the settings of a split-members command and turns them into cut positions along each
 * member, as fractions of its length. IsValid checks the settings against all the members before
 * splitting, Ratios then gives each member's sorted cut fractions, and Visible hides the inputs
 * the chosen method does not use.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// How to split members: into equal parts, at a distance from an end, or at the nodes that
    /// lie on them.
    /// </summary>
    public class MemberSplitter : UIObject
    {
        public enum SplitMethod
        {
            EqualParts,
            AtDistance,
            AtNodes
        }

        public MemberSplitter(List<Member> members)
        {
            // A null list becomes empty, so IsValid reports that no members are selected instead
            // of failing.
            Members = members ?? new List<Member>();
            Method = SplitMethod.EqualParts;
            // The defaults split each member once, at its midpoint.
            Parts = 2;
        }

        [Browsable(false)]
        public List<Member> Members { get; }

        [Category("Split Members")]
        [DisplayName("Split Method")]
        public SplitMethod Method { get; set; }

        [Category("Split Members")]
        [DisplayName("Number of Parts")]
        public int Parts { get; set; }

        [Category("Split Members")]
        [DisplayName("Distance")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public double Distance { get; set; }

        [Category("Split Members")]
        [DisplayName("Measure from Node 1?")]
        [BooleanText("Yes", "No")]
        public bool FromStart { get; set; } = true;

        /// <summary>
        /// The fractions of the member's length (strictly between 0 and 1, in order) where it is
        /// cut; nodes are the model's nodes for AtNodes.
        /// </summary>
        public List<double> Ratios(Member member, IEnumerable<Node> nodes)
        {
            var ratios = new List<double>();
            double length = member.Length;
            switch (Method)
            {
                case SplitMethod.EqualParts:
                    // Cuts at i/Parts for i from 1 to Parts-1: 4 parts gives 0.25, 0.5 and 0.75,
                    // and fewer than 2 parts gives no cut.
                    for (int i = 1; i < Parts; i++)
                        ratios.Add((double)i / Parts);
                    break;
                case SplitMethod.AtDistance:
                    // A member of length 10 with Distance 3 is cut at 0.3, or at 0.7 when measured
                    // from the other end; a distance of zero or at least the length gives this
                    // member no cut.
                    if (length > 0 && Distance > 0 && Distance < length)
                        ratios.Add(FromStart ? Distance / length : 1 - Distance / length);
                    break;
                case SplitMethod.AtNodes:
                    // Each node lying on the member adds its fraction from the start; fractions at
                    // or past either end are dropped below.
                    ratios.AddRange(nodes.Where(n => member.IsOnSegment(n)).Select(n => member.RatioFromStart(n, true)));
                    break;
            }
            // Distinct compares exact values, so two cuts that differ only by rounding are both
            // kept.
            return ratios.Where(r => r > 0 && r < 1).Distinct().OrderBy(r => r).ToList();
        }

        /// <summary>
        /// Null when the settings can split the members, otherwise why not.
        /// </summary>
        public string IsValid()
        {
            if (Members.Count == 0)
                return "Select the members to split.";
            if (Method == SplitMethod.EqualParts && Parts < 2)
                return "Please specify at least two parts.";
            // IsValid demands the distance fit every member, while Ratios just skips a member it
            // does not fit; AtNodes has no check here.
            if (Method == SplitMethod.AtDistance && (Distance <= 0 || Members.Any(m => Distance >= m.Length)))
                return "The distance must be within the length of every member.";
            return null;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(Parts))
                return Method == SplitMethod.EqualParts;
            if (propertyName == nameof(Distance) || propertyName == nameof(FromStart))
                return Method == SplitMethod.AtDistance;
            return base.Visible(propertyName, categoryName);
        }
    }
}
