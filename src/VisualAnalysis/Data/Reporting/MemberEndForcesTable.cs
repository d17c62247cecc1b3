/*
 * Builds the report table of member end forces. For each result case with real results and each
 * member the report's filter includes, it writes two rows through AddEnd. The first row is end 1
 * at offset 0 and the second is end 2 at the member's length. Each row holds the member name, the
 * case's full name, the end label and one local force for each MemberForce value. testOnly returns
 * true at the first included member without adding rows.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists, for each filtered result case with results, the local forces at both ends of the
    /// filtered members (one row per end).
    /// </summary>
    internal class MemberEndForcesTable : VAReportTable
    {
        public override string Description => "Member local end forces for each result case";

        public override ReportTable CloneDefault() { return new MemberEndForcesTable(); }

        public override Type DataType => typeof(MemberResult);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var resultCase in report.ResultCasesWithRealResults)
            {
                foreach (var result in resultCase.MemberResults.Where(r => report.Includes(r.ModelObject)))
                {
                    if (testOnly)
                    {
                        return true;
                    }
                    // End 1 is written before end 2, so each member's two rows stay next to each
                    // other. These rows show the case's FullName, not the case ID the other result
                    // tables use.
                    AddEnd(result, resultCase.FullName, "1", 0);
                    AddEnd(result, resultCase.FullName, "2", result.Length);
                    generated = true;
                }
            }
            return generated;
        }

        private void AddEnd(MemberResult result, string caseName, string end, double offset)
        {
            var row = AddRow(result);
            int col = 0;
            row.AddCell(col++, result.MemberName, "");
            row.AddCell(col++, caseName, "");
            row.AddCell(col++, end, "");
            // The number of force columns equals the number of MemberForce values, in the order
            // Enum.GetValues returns them.
            foreach (MemberForce force in Enum.GetValues(typeof(MemberForce)))
            {
                row.AddCell(col++, result.ValueAtOffset(force, offset), "");
            }
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Results.Any(rc => rc.MemberResults.Any());
    }
}
