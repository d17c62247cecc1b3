/*
 * Resolves the names that stored loads carry back to the model's nodes, members, plates, areas and
 * area sides while a project is read. The constructor builds one name-keyed dictionary per kind
 * through ByName, and each public lookup goes through Find. Find either returns the object or
 * stops the read with an IXRARIXException. All five maps are filled once at construction and only
 * read afterwards, so the targets must be built from the finished model before any load is read.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The model objects loads can refer to, found by name when a project is read (loads are
    /// written with the names of the objects they load).
    /// </summary>
    public class LoadTargets
    {
        private readonly Dictionary<string, Node> mNodes;
        private readonly Dictionary<string, Member> mMembers;
        private readonly Dictionary<string, Plate> mPlates;
        private readonly Dictionary<string, Area> mAreas;
        private readonly Dictionary<string, AreaSide> mSides;

        public LoadTargets(IEnumerable<Node> nodes, IEnumerable<Member> members, IEnumerable<Plate> plates,
            IEnumerable<Area> areas, IEnumerable<AreaSide> sides)
        {
            mNodes = ByName(nodes, n => n.Name);
            mMembers = ByName(members, m => m.Name);
            mPlates = ByName(plates, p => p.Name);
            mAreas = ByName(areas, a => a.Name);
            mSides = ByName(sides, s => s.Name);
        }

        /// <summary>
        /// A null collection gives an empty map. If two items share a name, the later one
        /// overwrites the earlier, so the last one wins. A null name makes the Dictionary indexer
        /// throw ArgumentNullException.
        /// </summary>
        private static Dictionary<string, T> ByName<T>(IEnumerable<T> items, System.Func<T, string> name)
        {
            var map = new Dictionary<string, T>();
            foreach (var item in items ?? Enumerable.Empty<T>())
                map[name(item)] = item;
            return map;
        }

        /// <summary>
        /// A missing name throws rather than returning a default, so a load can never be read with
        /// a null target. The kind text only shapes the message, for example: A load refers to the
        /// node "N7", which is not in the model.
        /// </summary>
        private static T Find<T>(Dictionary<string, T> map, string name, string kind)
        {
            if (map.TryGetValue(name, out T item))
                return item;
            throw new Core.Utility.IXRARIXException($"A load refers to the {kind} \"{name}\", which is not in the model.");
        }

        public Node Node(string name) => Find(mNodes, name, "node");

        public Member Member(string name) => Find(mMembers, name, "member");

        public Plate Plate(string name) => Find(mPlates, name, "plate");

        public Area Area(string name) => Find(mAreas, name, "area");

        public AreaSide AreaSide(string name) => Find(mSides, name, "area side");
    }
}
