using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// What the check of the analysis results found: one message per issue.
    /// </summary>
    public class ResultCheckInformation
    {
        public ResultCheckInformation(IEnumerable<string> issues)
        {
            Issues = issues?.ToList() ?? new List<string>();
        }

        public IReadOnlyList<string> Issues { get; }

        public bool HasIssues => Issues.Count > 0;
    }
}
