using System;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    #region Class - MemberConciseLocalDisplacementsTable

    /// <summary>
    /// Reports the local member displacements for a specified set of load cases
    /// </summary>
    internal class MemberConciseLocalDisplacementsTable : VAReportTable
    {
        #region Public Properties

        /// <summary>
        /// ReportTable description
        /// </summary>
        public override string Description
        {
            get { return "Reports the max/min local member displacements for each member's start & end nodes for each load case"; }
        }

        /// <summary>
        /// Creates a default version of this ReportTable
        /// </summary>
        /// <returns>Default version of this loaded ReportTable</returns> 
        public override ReportTable CloneDefault()
        {
            return new MemberConciseLocalDisplacementsTable();
        }

        /// <summary>
        /// The ReportTables DataType
        /// </summary>
        public override Type DataType { get { return typeof(ReportMembers); } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Generates results for the ReportTable
        /// </summary>
        /// <param name="report">Associated VA Report.</param>
        /// <param name="testOnly">Indicates whether to run in test mode only.</param>
        /// <returns>Returns whether there are any displacement results</returns>
        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            var hasResults = false;

            var memberIDs = report.Members.ToList();

            // Member results from every result case that has real results are grouped by member,
            // so each row summarises all load cases for one member. Rigid links are never
            // reported.
            foreach (var memberResultGrouping in report
                .ResultCasesWithRealResults
                .SelectMany(rc => rc.MemberResults)
                .GroupBy(mr => mr.ModelObject)
                .Where(r => !r.Key.IsARigidLink))
            {
                // Only members selected for this report get rows, and rows follow the order of the
                // groups rather than the order of the selection.
                if (memberIDs.Contains(memberResultGrouping.Key))
                {
                    if (memberResultGrouping.Any())
                    {
                        // In test mode the caller only needs to know that at least one selected
                        // member has results, so the method stops at the first one without
                        // building any rows.
                        if (testOnly) { return true; }

                        // Each minimum and maximum carries the ID of the result case that produced
                        // it, so the report can show which load case governs.
                        var summary = new MemberDisplacementSummary(memberResultGrouping, r => report.GetResultCaseID(r as Result));
                        addRow(memberResultGrouping.Key, summary);

                        hasResults = true;
                    }
                }
            }

            return hasResults;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds a row to the report
        /// </summary>
        /// <param name="member">Member that the summary is for</param>
        /// <param name="summary">Summary of the results for the member</param>
        private void addRow(Member member, MemberDisplacementSummary summary)
        {
            // The columns are the member name followed by Dx min and max, Dy min and max, then Dz
            // min and max. Each extreme value is paired with its result case ID.
            var row = AddRow(member);

            row.AddCell(0, member.Name, "");
            row.AddCell(1, summary.Dx.Min, summary.Dx.MinID);
            row.AddCell(2, summary.Dx.Max, summary.Dx.MaxID);
            row.AddCell(3, summary.Dy.Min, summary.Dy.MinID);
            row.AddCell(4, summary.Dy.Max, summary.Dy.MaxID);
            row.AddCell(5, summary.Dz.Min, summary.Dz.MinID);
            row.AddCell(6, summary.Dz.Max, summary.Dz.MaxID);
        }

        #endregion

        #region IReadOnlyVAProject Method Overrides

        /// <summary>
        /// Determines if this table has any content appropriate for this project.
        /// </summary>
        /// <param name="project">Current project.</param>
        /// <returns><c>true</c> if this table has any content appropriate for this project; otherwise, <c>false</c>.</returns>
        public override bool IsAvailableForProject(IReadOnlyVAProject project)
        {
            // This check looks at all project results without filtering by member selection, so
            // the table may be offered and still produce no rows.
            return project.Results.Any(rc => rc.MemberResults.Any(mr => !mr.DataObject.IsARigidLink));
        }

        #endregion
    }

    #endregion
}
