/*
 * For each result case with real results and a statics check, writes one row with the case ID, the
 * applied total and reaction total for every global degree of freedom, and then the largest
 * percent error among them. Because the row summarises the whole case, the table cannot be cut
 * down to extremes.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists, for each filtered result case that has a statics check, the sum of the applied loads
    /// and of the reactions in each global direction and the largest error in percent.
    /// </summary>
    internal class StaticsCheckTable : VAReportTable
    {
        public override string Description => "Applied loads against support reactions for each result case";

        public override ReportTable CloneDefault() { return new StaticsCheckTable(); }

        public override Type DataType => typeof(ResultCase);

        /// <summary>
        /// Each row is already a per-case summary, so showing extremes only is switched off.
        /// </summary>
        public override bool CouldShowExtremesOnly => false;

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            // Cases without a statics check are skipped entirely, and they do not count toward a
            // test run.
            foreach (var resultCase in report.ResultCasesWithRealResults.Where(rc => rc.StaticsCheck != null))
            {
                if (testOnly)
                {
                    return true;
                }
                var check = resultCase.StaticsCheck;
                var row = AddRow(resultCase);
                int col = 0;
                row.AddCell(col++, report.GetResultCaseID(resultCase), "");
                // Applied and reaction values alternate, giving 12 cells after the ID, in the same
                // pairs as the FX..MZ Applied and Reaction columns.
                foreach (GlobalDOF dof in Enum.GetValues(typeof(GlobalDOF)))
                {
                    row.AddCell(col++, check.Applied(dof), "");
                    row.AddCell(col++, check.Reaction(dof), "");
                }
                // This takes the maximum of PercentError over all six degrees of freedom. Errors
                // of 0.1, 2.5, 0, 0.3, 0 and 1.2 give 2.5.
                row.AddCell(col++, Enum.GetValues(typeof(GlobalDOF)).Cast<GlobalDOF>().Max(check.PercentError), "");
                generated = true;
            }
            return generated;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Results.Any(rc => rc.StaticsCheck != null);
    }
}
