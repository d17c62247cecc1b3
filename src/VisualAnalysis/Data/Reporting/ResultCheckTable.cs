/*
 * Lists each issue of the project's last result check in its own one-cell row. With no check, or
 * one without issues, it reports no table.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the issues the last result check found.
    /// </summary>
    internal class ResultCheckTable : VAReportTable
    {
        public override string Description => "Issues found by the result check";

        public override ReportTable CloneDefault() { return new ResultCheckTable(); }

        public override Type DataType => typeof(ResultCheckInformation);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            var check = report.Project.ResultCheck;
            if (check == null || !check.HasIssues)
            {
                // This returns false for test runs as well as real runs.
                return false;
            }
            if (testOnly)
            {
                return true;
            }
            foreach (var issue in check.Issues)
            {
                // Every row's data object is the check itself, not the issue.
                var row = AddRow(check);
                row.AddCell(0, issue, "");
            }
            return true;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.ResultCheck?.HasIssues == true;
    }
}
