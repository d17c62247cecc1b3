using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Queries on what is selected in a project.
    /// </summary>
    public static class SelectionExtensions
    {
        /// <summary>
        /// The project's selected nodes, in model order (none when there is no project).
        /// </summary>
        public static IEnumerable<BaseData> SelectedNodes(IReadOnlyVAProject project)
            => project?.Model.Nodes.Where(n => n.IsSelected).Cast<BaseData>() ?? Enumerable.Empty<BaseData>();
    }
}
