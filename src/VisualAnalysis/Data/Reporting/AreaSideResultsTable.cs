/*
 * Builds the report table of area-side results. For each result case with real results, and each
 * side the report's filter includes, it writes one row. The row holds the side name, the area
 * name, the case ID, the side length, one resultant for each SideUnitResult value and the
 * overturning moment. A testOnly call returns true at the first row that would be written, without
 * adding rows. Availability is checked against all of the project's results, so the table can be
 * offered yet produce no rows after filtering.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists, for each filtered result case with results, the resultants along the filtered area
    /// sides (the integral of each force per unit length over the side) and the in-plane
    /// overturning moment about the side's middle.
    /// </summary>
    internal class AreaSideResultsTable : VAReportTable
    {
        public override string Description => "Area side resultant forces and overturning moments for each result case";

        public override ReportTable CloneDefault() { return new AreaSideResultsTable(); }

        public override Type DataType => typeof(AreaSideResult);

        /// <summary>
        /// Returns false when the filter leaves no rows. That tells the caller the table has no
        /// content.
        /// </summary>
        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var resultCase in report.ResultCasesWithRealResults)
            {
                foreach (var result in resultCase.AreaSideResults.Where(r => report.Includes(r.ModelObject)))
                {
                    if (testOnly)
                    {
                        return true;
                    }
                    var row = AddRow(result);
                    int col = 0;
                    // The column index is advanced with each cell, so the column layout follows
                    // the order of these calls.
                    row.AddCell(col++, result.SideName, "");
                    row.AddCell(col++, result.Area?.Name ?? "", "");
                    row.AddCell(col++, report.GetResultCaseID(resultCase), "");
                    row.AddCell(col++, result.Length, "");
                    // The number of resultant columns equals the number of SideUnitResult values,
                    // taken in the order Enum.GetValues returns them.
                    foreach (SideUnitResult kind in Enum.GetValues(typeof(SideUnitResult)))
                    {
                        row.AddCell(col++, result.Resultant(kind), "");
                    }
                    row.AddCell(col++, result.OverturningMoment, "");
                    generated = true;
                }
            }
            return generated;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Results.Any(rc => rc.AreaSideResults.Any());
    }
}
