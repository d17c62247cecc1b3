/*
 * For each result case with real results, writes one row per spring result whose spring passes the
 * report filter. Each row holds the spring's name, the case's full name, and the force and
 * displacement as text with units. A rotational spring shows a moment and an angle instead of a
 * force and a length.
 */
using System;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists, for each filtered result case with results, the force in and the stretch of the
    /// filtered springs (moment and rotation for rotational springs).
    /// </summary>
    internal class SpringResultsTable : VAReportTable
    {
        public override string Description => "Spring forces and displacements for each result case";

        public override ReportTable CloneDefault() { return new SpringResultsTable(); }

        public override Type DataType => typeof(SpringResult);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var resultCase in report.ResultCasesWithRealResults)
            {
                // The filter test uses the result's Spring, not a ModelObject as the node and
                // member result tables do.
                foreach (var result in resultCase.SpringResults.Where(r => report.Includes(r.Spring)))
                {
                    if (testOnly)
                    {
                        return true;
                    }
                    var row = AddRow(result);
                    row.AddCell(0, result.Name, "");
                    row.AddCell(1, resultCase.FullName, "");
                    // The force is shown in the moment unit for a rotational spring and in the
                    // force unit otherwise.
                    row.AddCell(2, Unit.ShowWithUnit(result.LocalForce, result.IsRotational ? ETUnit.MOMENT_UNIT : ETUnit.FORCE_UNIT), "");
                    // The displacement likewise switches between the angle unit and the small
                    // length unit.
                    row.AddCell(3, Unit.ShowWithUnit(result.LocalDisplacement(), result.IsRotational ? ETUnit.ANGLE_UNIT : ETUnit.LENGTH_SMALL_UNIT), "");
                    generated = true;
                }
            }
            return generated;
        }

        /// <summary>
        /// This checks all result cases in the project, ignoring the report filter.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Results.Any(rc => rc.SpringResults.Any());
    }
}
