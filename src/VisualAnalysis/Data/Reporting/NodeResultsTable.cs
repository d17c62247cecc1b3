/*
 * Writes one row per filtered node result in each result case that has real results. After the
 * node name and the case's full name, it writes a displacement and then a reaction for every
 * global degree of freedom. A test run returns at the first qualifying result and adds no rows.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists, for each filtered result case with results, the displacements and reactions of the
    /// filtered nodes.
    /// </summary>
    internal class NodeResultsTable : VAReportTable
    {
        public override string Description => "Node displacements and reactions for each result case";

        public override ReportTable CloneDefault() { return new NodeResultsTable(); }

        public override Type DataType => typeof(NodeResult);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var resultCase in report.ResultCasesWithRealResults)
            {
                // Results are filtered by their model object, so nodes excluded from the report
                // are skipped.
                foreach (var result in resultCase.NodeResults.Where(r => report.Includes(r.ModelObject)))
                {
                    if (testOnly)
                    {
                        return true;
                    }
                    var row = AddRow(result);
                    int col = 0;
                    row.AddCell(col++, result.NodeName, "");
                    // This uses the case's FullName, whereas the member and statics tables use
                    // report.GetResultCaseID.
                    row.AddCell(col++, resultCase.FullName, "");
                    // The two loops give 2 + 6 + 6 = 14 cells, matching DX..RZ and FX..MZ,
                    // provided GlobalDOF has these six values in that order.
                    foreach (GlobalDOF dof in Enum.GetValues(typeof(GlobalDOF)))
                    {
                        row.AddCell(col++, result.Displacement(dof), "");
                    }
                    foreach (GlobalDOF dof in Enum.GetValues(typeof(GlobalDOF)))
                    {
                        row.AddCell(col++, result.Reaction(dof), "");
                    }
                    generated = true;
                }
            }
            return generated;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Results.Any(rc => rc.NodeResults.Any());
    }
}
