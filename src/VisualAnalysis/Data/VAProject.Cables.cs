using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Cable commands.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// The diameter of a new cable, in inches.
        /// </summary>
        private const double NewCableDiameter = 1.0;

        /// <summary>
        /// Adds a cable from p1 to p2, using the nodes there or new ones: a copy of the template
        /// when one is given, else a taut cable (its unstressed length is the distance between its
        /// ends). Refused when the points are one node or a cable already joins the two nodes.
        /// </summary>
        public Change AddCable(IPoint3D p1, IPoint3D p2, Cable template = null)
        {
            if (p1 == null || p2 == null)
            {
                return Refuse("A cable needs two points.");
            }
            if (p1.DistanceTo(p2) <= mCriteria.NodalTolerance)
            {
                return Refuse("A cable cannot join a node to itself: its ends are at the same point.");
            }
            var existing1 = FindNode(p1);
            var existing2 = FindNode(p2);
            if (existing1 != null && existing2 != null
                && mModel.Cables.Any(c => (c.Node1 == existing1 && c.Node2 == existing2) || (c.Node1 == existing2 && c.Node2 == existing1)))
            {
                return Refuse($"A cable already joins nodes {existing1.Name} and {existing2.Name}.");
            }
            var change = new Change(ChangeType.Data);
            var node1 = NodeAt(p1, null, change);
            var node2 = NodeAt(p2, null, change);
            AddObject(template != null ? new Cable(template) { Node1 = node1, Node2 = node2 }
                : new Cable(string.Empty, node1, node2, Steel.Default, NewCableDiameter, node1.DistanceTo(node2)), change);
            return Done(change);
        }

        /// <summary>
        /// Gives each cable its template's values. Refused as a whole when a cable would join a
        /// node to itself, have no diameter or take another cable's name.
        /// </summary>
        public Change ModifyCables(ModificationSet<Cable> cables)
        {
            if (cables == null || cables.Count == 0)
            {
                return Refuse("No cables were given.");
            }
            foreach (var pair in cables)
            {
                if (!mModel.Cables.Contains(pair.Original))
                {
                    return Refuse($"Cable {pair.Original?.Name} is not in the model.");
                }
                if (pair.Template.Node1 == pair.Template.Node2)
                {
                    return Refuse($"Cable {pair.Original.Name} cannot join a node to itself.");
                }
                if (pair.Template.SectionDiameter <= 0)
                {
                    return Refuse($"Cable {pair.Original.Name} needs a positive diameter.");
                }
                if (pair.Template.Name != pair.Original.Name && mModel.Cables.Any(c => c != pair.Original && c.Name == pair.Template.Name))
                {
                    return Refuse($"A cable named {pair.Template.Name} already exists.");
                }
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in cables)
            {
                pair.Original.CopyFrom(pair.Template);
                change.Modify(pair.Original);
            }
            return Done(change);
        }

        /// <summary>
        /// Splits each cable into equal parts along the line between its ends; each part is a copy
        /// of the cable with its share of the unstressed length.
        /// </summary>
        public Change SplitCable(CableSplitter splitter)
        {
            string error = splitter == null ? "Select the cables to split." : splitter.IsValid();
            if (error != null)
            {
                return Refuse(error);
            }
            var change = new Change(ChangeType.Data);
            foreach (var cable in splitter.Cables.Where(c => mModel.Cables.Contains(c)).ToList())
            {
                var start = cable.Node1;
                var end = cable.Node2;
                double length = cable.CatenaryLength / splitter.Parts;
                var previous = start;
                for (int i = 1; i <= splitter.Parts; i++)
                {
                    double r = (double)i / splitter.Parts;
                    var node = i == splitter.Parts ? end
                        : NodeAt(new Core.Geometry.Point3D(start.X + r * (end.X - start.X), start.Y + r * (end.Y - start.Y), start.Z + r * (end.Z - start.Z)), null, change);
                    if (i == 1)
                    {
                        cable.Node2 = node;
                        cable.CatenaryLength = length;
                        change.Modify(cable);
                    }
                    else
                    {
                        AddObject(new Cable(cable) { ID = 0, Name = string.Empty, Node1 = previous, Node2 = node, CatenaryLength = length }, change);
                    }
                    previous = node;
                }
            }
            return change.IsEmpty ? Refuse("No cable was split.") : Done(change);
        }
    }
}
