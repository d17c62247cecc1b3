/*
 * Builds one row per sample point along each member, for every result case that has real results
 * and every member result whose model object passes the report's filter. Each member is sampled at
 * MemberResultLocations evenly spaced offsets, ends included. Each row holds the member name, the
 * result case ID, the offset, every member force and then the three local displacements. A call
 * with testOnly set only asks whether the table would have rows: it returns at the first
 * qualifying result and adds none.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists, for each filtered result case with results, the local forces and displacements of
    /// the filtered members at the table's number of equally spaced locations (ends included).
    /// </summary>
    internal class MemberResultsTable : VAReportTable
    {
        public override string Description => "Member local forces and displacements along each member for each result case";

        public override ReportTable CloneDefault() { return new MemberResultsTable(); }

        public override Type DataType => typeof(MemberResults);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            int locations = MemberResultLocations;
            foreach (var resultCase in report.ResultCasesWithRealResults)
            {
                foreach (var result in resultCase.MemberResults.Where(r => report.Includes(r.ModelObject)))
                {
                    if (testOnly)
                    {
                        return true;
                    }
                    for (int i = 0; i < locations; i++)
                    {
                        // The offset runs from 0 at i = 0 to the full length at i = locations - 1.
                        // With 5 locations on a member of length 8, the offsets are 0, 2, 4, 6 and
                        // 8.
                        double offset = result.Length * i / (locations - 1);
                        // Each row's data object is a new MemberResults for this offset, not the
                        // shared result.
                        var row = AddRow(new MemberResults(result, offset));
                        // The cell index must match the Member Results column order: three text
                        // cells, then the six forces, then Dx, Dy, Dz. So MemberForce must
                        // enumerate Fx, Vy, Vz, Mx, My, Mz in that order.
                        int col = 0;
                        row.AddCell(col++, result.MemberName, "");
                        row.AddCell(col++, report.GetResultCaseID(resultCase), "");
                        row.AddCell(col++, offset, "");
                        foreach (MemberForce force in Enum.GetValues(typeof(MemberForce)))
                        {
                            row.AddCell(col++, result.ValueAtOffset(force, offset), "");
                        }
                        // Only the three translations are written, in this fixed order, to fill
                        // the last three columns.
                        foreach (var displacement in new[] { MemberDisplacement.Dx, MemberDisplacement.Dy, MemberDisplacement.Dz })
                        {
                            row.AddCell(col++, result.ValueAtOffset(displacement, offset), "");
                        }
                    }
                    // This is set once per member result, after all of its offset rows are added.
                    generated = true;
                }
            }
            return generated;
        }

        /// <summary>
        /// This looks at every result case in the project, ignoring the report filter, so
        /// GenerateTable can still find no rows.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Results.Any(rc => rc.MemberResults.Any());
    }
}
