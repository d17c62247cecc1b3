using System;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists, for each filtered result case with results, the local internal forces of the
    /// filtered plates at each corner node and at the centre (one row per location).
    /// </summary>
    internal class PlateResultsTable : VAReportTable
    {
        /// <summary>The location text of a plate's centre.</summary>
        public const string Center = "Center";

        public override string Description => "Plate local moments and shears at the corners and centre for each result case";

        public override ReportTable CloneDefault() { return new PlateResultsTable(); }

        public override Type DataType => typeof(PlateResult);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var resultCase in report.ResultCasesWithRealResults)
            {
                foreach (var result in resultCase.PlateResults.Where(r => report.Includes(r.ModelObject)))
                {
                    if (testOnly)
                    {
                        return true;
                    }
                    var nodes = result.ModelObject.Nodes;
                    var locations = result.AllLocations;
                    for (int i = 0; i < locations.Count; i++)
                    {
                        // Every location but the last is a corner, in the plate's node order.
                        string where = i < locations.Count - 1 && i < nodes.Count ? nodes[i]?.Name ?? "" : Center;
                        var row = AddRow(result);
                        int col = 0;
                        row.AddCell(col++, result.Name, "");
                        row.AddCell(col++, report.GetResultCaseID(resultCase), "");
                        row.AddCell(col++, where, "");
                        foreach (PlateLocalForce force in Enum.GetValues(typeof(PlateLocalForce)))
                        {
                            row.AddCell(col++, locations[i][force], "");
                        }
                    }
                    generated = true;
                }
            }
            return generated;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Results.Any(rc => rc.PlateResults.Any());
    }
}
