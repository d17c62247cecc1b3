/*
 * Groups report rows under one heading, with further groups nested inside it. The constructor
 * copies both sequences into lists, so later changes to the caller's collections are not seen
 * here.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Utility.Reporting
{
    /// <summary>
    /// A headed group of report rows, which may hold further groups.
    /// </summary>
    public class ReportCategory
    {
        public ReportCategory(string heading, IEnumerable<ReportResult> results, IEnumerable<ReportCategory> subCategories)
        {
            Heading = heading;
            // ToList runs a lazy sequence exactly once. A null sequence throws rather than giving
            // an empty list.
            Results = results.ToList();
            SubCategories = subCategories.ToList();
        }

        public string Heading { get; }

        public IReadOnlyList<ReportResult> Results { get; }

        public IReadOnlyList<ReportCategory> SubCategories { get; }

        /// <summary>
        /// False for a group that holds only subgroups, even when those subgroups have rows.
        /// </summary>
        public bool HasResults => Results.Count > 0;
    }
}
