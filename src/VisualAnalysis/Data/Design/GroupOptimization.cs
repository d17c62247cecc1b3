using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// The section an optimization chose for a design group, and the search that found it,
    /// waiting to be applied (ApplyOptimization) when Apply is set.
    /// </summary>
    public class GroupOptimization
    {
        public GroupOptimization(string groupName, ISection section, ISectionSearchParameters search)
        {
            GroupName = groupName;
            Section = section;
            Search = search;
        }

        public string GroupName { get; }

        public ISection Section { get; }

        public ISectionSearchParameters Search { get; }

        /// <summary>
        /// The user keeps this result; true until unticked.
        /// </summary>
        public bool Apply { get; set; } = true;
    }
}
