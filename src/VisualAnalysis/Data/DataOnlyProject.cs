using System.Linq;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// A project that only carries objects to be added to the open project
    /// (VA.Controller.AddProject): it runs no background work of its own. The objects keep their
    /// full definitions; on adding, their nodes that fall on existing nodes become those nodes.
    /// </summary>
    public class DataOnlyProject : VAProject
    {
        public DataOnlyProject()
            : base(null, null)
        {
            DisableAutomaticAnalysis();
            BlastAllWork();
        }

        /// <summary>
        /// Adds the member with its two nodes.
        /// </summary>
        public void Add(Member member)
        {
            foreach (var node in new[] { member.Node1, member.Node2 })
            {
                if (!Model.Nodes.Contains(node))
                    Model.Add(node);
            }
            Model.Add(member);
        }
    }
}
