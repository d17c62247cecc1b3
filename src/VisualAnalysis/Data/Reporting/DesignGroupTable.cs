/*
 * Builds the report table of design groups the report's filter includes, with one row per group.
 * The row holds the name, the design type, the member count and the member names joined with
 * commas. testOnly returns true at the first group without adding rows. The table is offered when
 * the project has any design group.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Design;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the filtered design groups: name, design type and members.
    /// </summary>
    internal class DesignGroupTable : VAReportTable
    {
        public override string Description => "Design group names, design types and members";

        public override ReportTable CloneDefault() { return new DesignGroupTable(); }

        public override Type DataType => typeof(DesignGroup);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var group in report.DesignGroups)
            {
                if (testOnly)
                {
                    return true;
                }
                var row = AddRow(group);
                row.AddCell(0, group.Name, "");
                row.AddCell(1, group.DesignType.ToString(), "");
                row.AddCell(2, group.Count.ToString(), "");
                // A group with no members gives an empty cell. Member names appear in the group's
                // own order.
                row.AddCell(3, string.Join(", ", group.Members.Select(m => m.Name)), "");
                generated = true;
            }
            return generated;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Design.DesignGroups.Any();
    }
}
