/*
 * Builds the report table of cable results. For each result case with real results and each
 * included cable, it writes MemberResultLocations rows at equally spaced positions from end 1 to
 * end 2. Each row holds the cable name, the case ID, the distance along the straight length and
 * one value for each CableResults kind. Every row is tied to a CablePartResults object made for
 * that cable result and ratio. testOnly returns true at the first included cable without adding
 * rows.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists, for each filtered result case with results, the tension, stress and global
    /// displacements of the filtered cables at the table's number of equally spaced locations.
    /// </summary>
    internal class CableResultsTable : VAReportTable
    {
        public override string Description => "Cable forces, stresses and displacements along each cable for each result case";

        public override ReportTable CloneDefault() { return new CableResultsTable(); }

        public override Type DataType => typeof(CablePartResults);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            int locations = MemberResultLocations;
            foreach (var resultCase in report.ResultCasesWithRealResults)
            {
                foreach (var result in resultCase.CableResults.Where(r => report.Includes(r.ModelObject)))
                {
                    if (testOnly)
                    {
                        return true;
                    }
                    // Gives one row per location for each cable, so the row count is locations
                    // times the number of included cables.
                    for (int i = 0; i < locations; i++)
                    {
                        // The ratio runs from 0 to 1 inclusive. For example, with 5 locations the
                        // ratios are 0, 0.25, 0.5, 0.75 and 1. For a cable 20 long, the distance
                        // column then shows 0, 5, 10, 15 and 20.
                        double ratio = (double)i / (locations - 1);
                        var row = AddRow(new CablePartResults(result, ratio));
                        int col = 0;
                        row.AddCell(col++, result.CableName, "");
                        row.AddCell(col++, report.GetResultCaseID(resultCase), "");
                        row.AddCell(col++, ratio * result.ModelObject.StraightLength, "");
                        foreach (CableResults kind in Enum.GetValues(typeof(CableResults)))
                        {
                            row.AddCell(col++, result.ValueAtRatio(kind, ratio), "");
                        }
                    }
                    generated = true;
                }
            }
            return generated;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Results.Any(rc => rc.CableResults.Any());
    }
}
