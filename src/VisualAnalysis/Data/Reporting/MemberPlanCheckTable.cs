/*
 * Builds the member design table for the included members that have a design check. Each row holds
 * the member name, the designed section, the material, the length, the worst unity, the title of
 * the governing check and a text outcome. Members with no design member or no check are skipped
 * before the testOnly test. So testOnly returns true only when at least one checked member exists.
 * Outcome lets errors stand in for pass or fail, and adds any warnings after the result.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Design;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// The design table of the filtered members that have a design check: the section designed,
    /// its material and length, the worst unity, the check that governs it and the outcome
    /// (passes, fails, or errors and warnings of the check).
    /// </summary>
    public class MemberPlanCheckTable : VAReportTable
    {
        public override string Description => "Member design checks: governing unity and check for each designed member";

        public override ReportTable CloneDefault() { return new MemberPlanCheckTable(); }

        public override Type DataType => typeof(DesignMember);

        /// <summary>
        /// Always false, so this table never offers the extremes-only option.
        /// </summary>
        public override bool CouldShowExtremesOnly => false;

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            var design = report.Project.Design;
            foreach (var member in report.Members)
            {
                var designMember = design.FindDesignMember(member);
                var check = designMember?.Check;
                // A member that has no design member, or one whose check is null, gets no row.
                // Such members also do not count toward the testOnly answer.
                if (check == null)
                {
                    continue;
                }
                if (testOnly)
                {
                    return true;
                }
                // The worst check can be null. In that case the governing check cell is left empty
                // while the worst unity is still shown.
                var worst = check.WorstCheck();
                var row = AddRow(designMember);
                int col = 0;
                row.AddCell(col++, member.Name, "");
                row.AddCell(col++, designMember.SectionName ?? "", "");
                row.AddCell(col++, designMember.Material?.ShortName ?? "", "");
                row.AddCell(col++, designMember.Length, "");
                row.AddCell(col++, check.WorstUnity, "");
                row.AddCell(col++, worst?.CheckTitle ?? "", "");
                row.AddCell(col++, Outcome(check), "");
                generated = true;
            }
            return generated;
        }

        /// <summary>
        /// If the check has errors, only the errors are listed and the unity is not judged.
        /// Otherwise a unity of 1.0 or less passes, and 1.0 itself passes. For example, a unity of
        /// 0.92 with one warning gives "Pass; " followed by that warning.
        /// </summary>
        private static string Outcome(IXRARIX.Design.Members.Results.MemberCheck check)
        {
            if (check.HasError())
            {
                return string.Join("; ", check.Errors);
            }
            string outcome = check.WorstUnity <= 1.0 ? "Pass" : "Fail";
            return check.HasWarning() ? outcome + "; " + string.Join("; ", check.Warnings) : outcome;
        }

        /// <summary>
        /// The table is offered whenever the design holds any member checks. The report filter can
        /// still leave it empty.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Design.HaveMemberChecks;
    }
}
