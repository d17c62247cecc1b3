/*
 * Writes one row per member the report yields, with six cells in the order of the Members columns.
 * A missing end node, section or material becomes empty text rather than failing. SetSmallVersion
 * narrows the same table to its first four columns.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the filtered members: name, end nodes, section, material and length.
    /// </summary>
    public class MemberTable : VAReportTable
    {
        public override string Description => "Member names, end nodes, sections, materials and lengths";

        public override ReportTable CloneDefault() { return new MemberTable(); }

        public override Type DataType => typeof(Member);

        /// <summary>
        /// Shows only the name, end-node and section columns (for picking members in a list).
        /// </summary>
        public void SetSmallVersion()
        {
            // Take(4) depends on AvailableColumns starting with Member, Node 1, Node 2 and
            // Section, in that order.
            SetIncludedColumns(AvailableColumns.Take(4));
        }

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var member in report.Members)
            {
                // A test run returns at the first member without adding a row. An empty member
                // list makes both kinds of run return false.
                if (testOnly)
                {
                    return true;
                }
                var row = AddRow(member);
                row.AddCell(0, member.Name, "");
                row.AddCell(1, member.Node1?.Name ?? "", "");
                row.AddCell(2, member.Node2?.Name ?? "", "");
                row.AddCell(3, member.Section?.SectionName ?? "", "");
                row.AddCell(4, member.Material?.ShortName ?? "", "");
                row.AddCell(5, member.Length, "");
                generated = true;
            }
            return generated;
        }

        /// <summary>
        /// Availability checks the whole model, so a report whose filter excludes every member can
        /// still offer this table.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Model.Members.Any();
    }
}
